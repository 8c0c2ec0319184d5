/*
 * Holds the player's arena state: an overall status, a nested detail record for the current run of
 * battles, and a gold bonus count. ArenaStatusData is read as the first entry of its pool list.
 * ArenaStatusDetailData turns its seven stored results into enum values for counting and display.
 * Both types key themselves by Index.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using System;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ArenaStatusData : AbstractData
	{
		/// <summary>
		/// Numbering starts at 1, so arena_status values 1, 2 and 3 map to Normal, Promotion and
		/// Demoted; other values cast without error but match no member.
		/// </summary>
		public enum eArenaStatus
		{
			Normal = 1,    /**< 通常対戦中 */
			Promotion,     /**< 昇格戦中 */
			Demoted        /**< 降格決定 */
		}

		[SerializeField]
		public int											arena_status;			// このランク戦でのステータス、enum eArenaStatusと対応 ※ 新規登録時は1
		[SerializeField]
		public ArenaStatusDetailData						arena_status_detail;	// 現在戦闘中のデータ、無い場合は初期値が入ってくる
		[SerializeField]
		public int											gold_bonus_count;		// 1日勝利時の金増加量

		public ArenaStatusData() {}
		public eArenaStatus arena_status_enum { get { return (eArenaStatus)arena_status; } }

		/// <summary>
		/// Takes the entry at index 0; the result is null if that entry is not an ArenaStatusData.
		/// </summary>
		public static ArenaStatusData GetData ()
		{
			ServerDataPool pool = ServerDataPool.Instance;
			ArenaStatusData data = pool.GetList(ServerDataPool.eDataType.ArenaStatusData).GetAtIdx(0) as ArenaStatusData;
			return data;
		}

		public override string PrimaryKey { get { return this.Index.ToString(); } }
		public override bool IsMatch(string searchObject, object obj){return true;}
	}	

	[System.Serializable]
	public class ArenaStatusDetailData : AbstractData
	{
		public enum eBattleStatus
		{
			EnRoute = 1,    /**< 通常対戦中 */
			Promotion,     /**< 昇格戦中 */
			Demoted        /**< 降格決定 */
		}
		/// <summary>
		/// NotYet is -1, so Draw, Win and Lose take 0, 1 and 2; a result field left at its default
		/// 0 therefore reads as Draw.
		/// </summary>
		public enum eResultStatus
		{
			NotYet = -1,    /**< 戦闘の結果無し */
			Draw,     /**< 戦闘結果引き分け */
			Win,        /**< 戦闘結果勝ち */
			Lose		/**< 戦闘結果負け */
		}

		[SerializeField]
		public int		battle_status;//! ランク戦でのステータス	
		[SerializeField]
		public int		current_rank;//! 現在のランク
		[SerializeField]
		public int		next_rank;//!< 次のランク（現在と同じであれば未到達なし）
		[SerializeField]
		public int		promotion_game_count;//!< 昇格が必要な戦闘数（ネットワーク用）
		[SerializeField]
		public int		promotion_game_requiered_win_count;//!< 昇格に必要な戦闘の勝利数（ネットワーク用）
		[SerializeField]
		public int		win_count;// 勝利数（ロビー画面用）
		[SerializeField]
		public int		lose_count;// 敗北数（ロビー画面用）
		[SerializeField]
		public int		battle_result_1;//! 直近の1戦目の結果
		[SerializeField]
		public int		battle_result_2;//! 直近の2戦目の結果
		[SerializeField]
		public int		battle_result_3;//! 直近の3戦目の結果
		[SerializeField]
		public int		battle_result_4;//! 直近の4戦目の結果
		[SerializeField]
		public int		battle_result_5;//! 直近の5戦目の結果
		[SerializeField]
		public int		battle_result_6;//! 直近の6戦目の結果
		[SerializeField]
		public int		battle_result_7;//! 直近の7戦目の結果
		
		public ArenaStatusDetailData() {}
		public eBattleStatus battle_status_enum { get { return (eBattleStatus)battle_status; } }
		public eResultStatus battle_result_1_enum { get { return (eResultStatus)battle_result_1; } }
		public eResultStatus battle_result_2_enum { get { return (eResultStatus)battle_result_2; } }
		public eResultStatus battle_result_3_enum { get { return (eResultStatus)battle_result_3; } }
		public eResultStatus battle_result_4_enum { get { return (eResultStatus)battle_result_4; } }
		public eResultStatus battle_result_5_enum { get { return (eResultStatus)battle_result_5; } }
		public eResultStatus battle_result_6_enum { get { return (eResultStatus)battle_result_6; } }
		public eResultStatus battle_result_7_enum { get { return (eResultStatus)battle_result_7; } }

		/// <summary>
		/// Slot order follows the field numbers, battle_result_1 at index 0 through battle_result_7
		/// at index 6.
		/// </summary>
		public eResultStatus[] GetBattleResult()
		{
			eResultStatus[] resultStatus = new eResultStatus[7];

			resultStatus[0] = battle_result_1_enum;
			resultStatus[1] = battle_result_2_enum;
			resultStatus[2] = battle_result_3_enum;
			resultStatus[3] = battle_result_4_enum;
			resultStatus[4] = battle_result_5_enum;
			resultStatus[5] = battle_result_6_enum;
			resultStatus[6] = battle_result_7_enum;

			return resultStatus;
		}

		/// <summary>
		/// Counts only slots other than NotYet: results 1, 2, -1, -1, 0, -1, -1 give 3, since 0 is
		/// a Draw and counts.
		/// </summary>
		public int GetNowBattleCount()
		{
			int battleCount = 0;

			if (battle_result_1_enum != eResultStatus.NotYet) {
				battleCount += 1;
			}
			if (battle_result_2_enum != eResultStatus.NotYet) {
				battleCount += 1;
			}
			if (battle_result_3_enum != eResultStatus.NotYet) {
				battleCount += 1;
			}
			if (battle_result_4_enum != eResultStatus.NotYet) {
				battleCount += 1;
			}
			if (battle_result_5_enum != eResultStatus.NotYet) {
				battleCount += 1;
			}
			if (battle_result_6_enum != eResultStatus.NotYet) {
				battleCount += 1;
			}
			if (battle_result_7_enum != eResultStatus.NotYet) {
				battleCount += 1;
			}
			return battleCount;
		}

		/// <summary>
		/// Keyed by Index rather than by a field, and IsMatch accepts any query.
		/// </summary>
		public override string PrimaryKey { get { return this.Index.ToString(); } }
		public override bool IsMatch(string searchObject, object obj){return true;}
	}	
}
