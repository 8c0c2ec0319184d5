/*
 * Describes one coliseum matching range row: lower_offset and upper_offset bound how far below or
 * above a player's points an opponent's points may be. Static helpers fetch rows from the shared
 * ServerDataPool by id, by win count or all at once. IsInner tests a point difference against
 * those offsets.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ColiseumMatchingRangeMasterData : AbstractData
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public int win_count;

		[SerializeField]
		public int phase;

		[SerializeField]
		public int lower_offset;

		[SerializeField]
		public int upper_offset;

		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			// "win_count" expects a boxed int and "id" a string compared with the id's text. Other
			// options return false.
			switch (searchObject)
			{
			default:
				result = false;
				break;
			case "win_count":
				result = (((int)obj == this.win_count) ? true : false);
				break;
			case "id":
				result = (((string)obj == this.PrimaryKey) ? true : false);
				break;
			}
			return result;
		}

		/// <summary>
		/// Looks the row up by the id's text. The as cast yields null when no row of this type
		/// comes back.
		/// </summary>
		public static ColiseumMatchingRangeMasterData GetMaster(int primaryKey)
		{
			ColiseumMatchingRangeMasterData result = null;
			MultiDataList multiDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ColiseumMatchingRangeMasterData) as MultiDataList;
			result = (multiDataList.Search(primaryKey.ToString()) as ColiseumMatchingRangeMasterData);
			return result;
		}

		public static ColiseumMatchingRangeMasterData GetMasterForWinCount(int winCount)
		{
			ColiseumMatchingRangeMasterData result = null;
			MultiDataList multiDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ColiseumMatchingRangeMasterData) as MultiDataList;
			// MultiDataList.Search finds nothing, so the rows are scanned here; winCount is passed
			// as a boxed int, since IsMatch casts "win_count" values to int.
			result = multiDataList.GetData<ColiseumMatchingRangeMasterData>(obj => obj.IsMatch("win_count", winCount));
			return result;
		}

		public static ColiseumMatchingRangeMasterData[] GetMasterAll()
		{
			ColiseumMatchingRangeMasterData[] result = null;
			// Returns every row the list holds for this data type, without filtering.
			result = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ColiseumMatchingRangeMasterData).GetDataAll<ColiseumMatchingRangeMasterData>();
			return result;
		}

		/// <summary>
		/// For example, myPoint 100 and targetPoint 85 give a distance of -15, which is inside when
		/// lower_offset is at least 15. A targetPoint of 120 gives 20, which is checked against
		/// upper_offset.
		/// </summary>
		public bool IsInner(int myPoint, int targetPoint)
		{
			int distance = targetPoint - myPoint;
			return this.IsInner(distance);
		}

		private bool IsInner(int distance)
		{
			bool result;
			// Both bounds are inclusive, and a distance of exactly 0 is tested against
			// upper_offset.
			if (distance < 0)
			{
				result = (-distance <= this.lower_offset);
			}
			else
			{
				result = (distance <= this.upper_offset);
			}
			return result;
		}
	}
}
