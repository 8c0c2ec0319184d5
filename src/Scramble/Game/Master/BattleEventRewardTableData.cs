/*
 * Holds a reward table row with up to five reward id slots, where zero means an empty slot.
 * reward_ids compacts the slots into an array. GetWithBattleEventRewardTableId loads every row
 * from ServerDataPool and returns the first row whose table id matches.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System.Collections.Generic;
using System.Linq;

namespace Scramble.Game.Master{
	[System.Serializable]
	public class BattleEventRewardTableData : AbstractData{
		/// <summary>ID</summary>
		[UnityEngine.SerializeField]
		public int id ;
		/// <summary>バトルイベント報酬テーブルID</summary>
		[UnityEngine.SerializeField]
		public int battle_event_reward_table_id ;
		/// <summary>報酬1</summary>
		[UnityEngine.SerializeField]
		public int reward_id1 ;
		/// <summary>報酬2</summary>
		[UnityEngine.SerializeField]
		public int reward_id2 ;
		/// <summary>報酬3</summary>
		[UnityEngine.SerializeField]
		public int reward_id3 ;
		/// <summary>報酬4</summary>
		[UnityEngine.SerializeField]
		public int reward_id4 ;
		/// <summary>報酬5</summary>
		[UnityEngine.SerializeField]
		public int reward_id5 ;

		/// <summary>
		/// Builds a new array on each read, in slot order, dropping only zeros; negative ids are
		/// kept. For example, slots (4, 0, 7, 0, 0) give [4, 7], and all zeros give an empty array.
		/// </summary>
		public int[] reward_ids {
			get {
				List<int> result = new List<int>();
				if (this.reward_id1 != 0) {
					result.Add(this.reward_id1);
				}
				if (this.reward_id2 != 0) {
					result.Add(this.reward_id2);
				}
				if (this.reward_id3 != 0) {
					result.Add(this.reward_id3);
				}
				if (this.reward_id4 != 0) {
					result.Add(this.reward_id4);
				}
				if (this.reward_id5 != 0) {
					result.Add(this.reward_id5);
				}
				return result.ToArray();
			}
		}

		public override string PrimaryKey {
			get {return id.ToString();}
		}
		
		/// <summary>
		/// Gives the table id as text, which the "battle_event_reward_table_id" search option
		/// compares against.
		/// </summary>
		public string MultipleKey {
			get {return battle_event_reward_table_id.ToString();}
		}

		/// <summary>
		/// Both options compare strings, so the search object must be a string. Any other option
		/// returns false.
		/// </summary>
		public override bool IsMatch(string searchObject,object obj)
		{	
			bool isMatching = false;	//該当パラメータがマッチしたか
			switch(searchObject)
			{
			case "id":
				isMatching = ((string)obj == this.PrimaryKey);
				break;
			case "battle_event_reward_table_id":
				isMatching = ((string)obj == this.MultipleKey);
				break;
			default:
				break;
			}
			return isMatching;
		} 

		public static BattleEventRewardTableData GetMaster(int primaryKey) {
			/// <summary>データ</summary>
			BattleEventRewardTableData master = null ;

			// マスターから取得
			master = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleEventRewardTableData).Search(primaryKey.ToString()) as BattleEventRewardTableData;

			return master;
		}

		public static BattleEventRewardTableData[] GetMasterAll() {
			/// <summary>データ</summary>
			BattleEventRewardTableData[] masters = null ;

			// マスターから取得
			masters = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleEventRewardTableData).GetDataAll<BattleEventRewardTableData>() as BattleEventRewardTableData[];

			return masters;
		}

		public static BattleEventRewardTableData GetWithBattleEventRewardTableId(int battleEventRewardTableId) {
			/// <summary>データ</summary>
			BattleEventRewardTableData[] datas = GetMasterAll();
			// Returns only the first row in pool order with that table id, and null when none has
			// it. Any later rows sharing the table id are not returned.
			BattleEventRewardTableData result = datas.FirstOrDefault(item => item.battle_event_reward_table_id == battleEventRewardTableId);

			return result;
		}

	}
}
