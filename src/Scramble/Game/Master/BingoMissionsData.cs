/*
 * Describes one bingo mission: its frame, the mission required before it, the trophy for finishing
 * it, the mission after it, and an open window stored as Unix times and exposed as DateTime
 * through UnixTime.FromUnixTime. GetMaster fetches a record by its id text through ServerDataPool.
 */
using Scramble.Lib.Api;
using UnityEngine;
using System;

namespace Scramble.Game.Master
{
	[Serializable]
	public class BingoMissionsData : AbstractData
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public string name;

		[SerializeField]
		public int frame_id;

		[SerializeField]
		public int required_bingo_mission_id;

		[SerializeField]
		public int finish_trophy_id;

		[SerializeField]
		public int next_bingo_mission_id;

		[SerializeField]
		public long opened_at;

		[SerializeField]
		public long closed_at;

		/// <summary>
		/// クエスト開始時刻
		/// </summary>
		public DateTime OpenDate{
			get{
				return Scramble.Lib.Util.UnixTime.FromUnixTime( this.opened_at );
			}
		}

		/// <summary>
		/// クエスト終了時刻
		/// </summary>
		public DateTime CloseDate{
			get{
				return Scramble.Lib.Util.UnixTime.FromUnixTime( this.closed_at );
			}
		}

		public override string PrimaryKey
		{
			get { return id.ToString(); }
		}

		/// <summary>
		/// Only "id" is supported; obj must be a string and is compared with the id's text form.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			switch(searchObject) {
			case "id":
				return ((string)obj == PrimaryKey);
			default:
				return false;
			}
		}

		public static BingoMissionsData GetMaster(int primaryKey)
		{
			BingoMissionsData ret = null;

			ret = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BingoMissionData).Search(primaryKey.ToString()) as BingoMissionsData;
			
			return ret;
		}
	}
}
