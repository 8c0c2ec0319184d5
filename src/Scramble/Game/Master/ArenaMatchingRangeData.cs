/*
 * Stores allowed point windows for arena matching, one record per rank and phase. IsInner measures
 * the target's point distance from the player and checks it against lower_offset below or
 * upper_offset above. The list groups the records of one rank by phase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ArenaMatchingRangeData : AbstractData
	{
		[SerializeField]
		public int id = 0;

		[SerializeField]
		public int rank = 0;

		[SerializeField]
		public int phase = 0;

		[SerializeField]
		public int	lower_offset = 0;

		[SerializeField]
		public int	upper_offset = 0;
		

		public ArenaMatchingRangeData() {
		}

        public override string PrimaryKey { get { return id.ToString(); } }
        
		public override bool IsMatch(string searchObject, object obj)
		{
			switch( searchObject ){
			case "id":
				return (string)obj == PrimaryKey;
			case "rank":
				return (int)obj == rank;
			}
			return false;
		}		

		public bool IsMatchRank(int rank)
		{
			return rank == this.rank;
		}

		/// <summary>
		/// Distance is targetPoint minus myPoint: my 1000 and target 950 give -50, accepted when
		/// lower_offset is at least 50; target 1100 gives 100, checked against upper_offset, and
		/// equal points give 0, also checked against upper_offset.
		/// </summary>
		public bool IsInner(int myPoint, int targetPoint)
		{
			return IsInner(targetPoint - myPoint);
		}

		private bool IsInner(int distance)
		{
			if (distance < 0)
			{
				return (-distance) <= lower_offset;
			}
			return (distance) <= upper_offset;
		}
	}
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//	データリスト
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public class ArenaMatchingRangeDataList : AbstractList
	{
		public ArenaMatchingRangeDataList() {}

		/// <summary>
		/// Keyed by phase; if two records of the rank share a phase, the one enumerated later
		/// overwrites the earlier.
		/// </summary>
		public Dictionary<int, ArenaMatchingRangeData> GetDatasetWithRank(int rank)
		{
			Dictionary<int, ArenaMatchingRangeData> dataset = new Dictionary<int, ArenaMatchingRangeData>();

			foreach (KeyValuePair<string, AbstractData> d in dictionary) {
				ArenaMatchingRangeData data = d.Value as ArenaMatchingRangeData;
				if (data == null) continue;
				if (data.IsMatchRank(rank)) {
					dataset[data.phase] = data;
				}
			}

			return dataset;
		}

		/// <summary>
		/// Returns the first entry whose IsMatch accepts the option, or null.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			foreach (KeyValuePair<string, AbstractData> d in dictionary) {
				if (d.Value.IsMatch(searchOption, searchObject)) {
					return d.Value;
				}
			}
			return null;
		}
		
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			List<AbstractData> list = new List<AbstractData>();

			foreach (KeyValuePair<string, AbstractData> d in dictionary) {
				if (d.Value.IsMatch(searchOption, searchObject)) {
					list.Add(d.Value);
				}
			}

			return list.ToArray();
		}
		
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			return;
		}

	}
}
