/*
 * Describes reward steps that share a battle_event_reward_id, each unlocked at a cumulative
 * win_count. The static helpers read all records from ServerDataPool and filter them to one group.
 * They then pick either the last step already reached or the first step not yet reached.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System.Linq;

namespace Scramble.Game.Master{
	[System.Serializable]
	public class BattleEventAchievementRewardData : AbstractData{
		/// <summary>ID</summary>
		[UnityEngine.SerializeField]
		public int id ;
		/// <summary>バトルイベント報酬ID</summary>
		[UnityEngine.SerializeField]
		public int battle_event_reward_id ;
		/// <summary>タイトル</summary>
		[UnityEngine.SerializeField]
		public string title ;
		/// <summary>説明</summary>
		[UnityEngine.SerializeField]
		public string description ;
		/// <summary>フェーズ</summary>
		[UnityEngine.SerializeField]
		public int phase ;
		/// <summary>勝利数(累計)</summary>
		[UnityEngine.SerializeField]
		public int win_count ;
		/// <summary>バトルイベント報酬テーブルID</summary>
		[UnityEngine.SerializeField]
		public int battle_event_reward_table_id ;
		/// <summary>画像URL</summary>
		[UnityEngine.SerializeField]
		public string image_path ;
		/// <summary>宝箱ID</summary>
		[UnityEngine.SerializeField]
		public int treasure_box_id ;

		public override string PrimaryKey {
			get {return id.ToString();}
		}
		
		/// <summary>
		/// Gives the group id as text, which the "battle_event_reward_id" search option compares
		/// against.
		/// </summary>
		public string MultipleKey {
			get {return battle_event_reward_id.ToString();}
		}

		/// <summary>
		/// Both options compare strings, so the search object must be a string, not an int. Unknown
		/// options return false.
		/// </summary>
		public override bool IsMatch(string searchObject,object obj)
		{	
			bool isMatching = false;	//該当パラメータがマッチしたか
			switch(searchObject)
			{
			case "id":
				isMatching = ((string)obj == this.PrimaryKey);
				break;
			case "battle_event_reward_id":
				isMatching = ((string)obj == this.MultipleKey);
				break;
			default:
				break;
			}
			return isMatching;
		} 

		public static BattleEventAchievementRewardData GetMaster(int primaryKey) {
			/// <summary>データ</summary>
			BattleEventAchievementRewardData master = null ;

			// マスターから取得
			master = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleEventAchievementRewardData).Search(primaryKey.ToString()) as BattleEventAchievementRewardData;

			return master;
		}

		public static BattleEventAchievementRewardData[] GetMasterAll() {
			/// <summary>データ</summary>
			BattleEventAchievementRewardData[] masters = null ;

			// マスターから取得
			masters = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleEventAchievementRewardData).GetDataAll<BattleEventAchievementRewardData>() as BattleEventAchievementRewardData[];

			return masters;
		}

		public static BattleEventAchievementRewardData[] GetWithBattleEventRewardId(int battleEventRewardId) {
			/// <summary>データ</summary>
			BattleEventAchievementRewardData[] datas = GetMasterAll();
			// Keeps the pool's order. GetReward and GetNextReward read thresholds in this order
			// and assume it rises by win_count.
			BattleEventAchievementRewardData[] result = datas.Where(item => item.battle_event_reward_id == battleEventRewardId).ToArray();

			return result;
		}

		/// <summary>
		/// Keeps the last step whose win_count is at or below winCount and stops at the first step
		/// above it. With thresholds 5, 10 and 20 and winCount 12, the 5 step is kept, then the 10
		/// step, then the loop breaks at 20 and returns the 10 step. With winCount 3 it returns
		/// null.
		/// </summary>
		public static BattleEventAchievementRewardData GetReward(int battleEventRewardId, int winCount) {
			BattleEventAchievementRewardData result = null ;

			BattleEventAchievementRewardData[] datas = GetWithBattleEventRewardId(battleEventRewardId);

			foreach (var item in datas) {
				if(winCount < item.win_count){
					break;
				}

				result = item;
			}

			return result;
		}

		public static BattleEventAchievementRewardData GetNextReward(int battleEventRewardId, int winCount) {
			BattleEventAchievementRewardData[] datas = GetWithBattleEventRewardId(battleEventRewardId);

			// Returns null for an empty group, or when the last step's threshold is already
			// reached. For example, with a last threshold of 20, winCount 20 gives null.
			if (datas.Length == 0 || datas[datas.Length - 1].win_count <= winCount)
				return null;

			// Returns the first step whose threshold is above winCount. With thresholds 5, 10 and
			// 20 and winCount 12, this is the 20 step.
			BattleEventAchievementRewardData result = datas.FirstOrDefault(item => winCount < item.win_count);

			return result;
		}
	}
}
