/*
 * Execute replaces four pooled categories (battles, arena info, battle rewards and maintenances)
 * with the reply's values. It then derives two entries from arena_info: the user's promotion flag
 * and the gold-bonus record.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleGetResponse : AbstractApiResponse
	{
		[SerializeField]public BattleGetData[] battles; 				// バトル情報
		[SerializeField]public BattleRewardData[] battle_rewards;		// バトル報酬情報リスト
		[SerializeField]public ArenaStatusData arena_info;				// アリーナ情報
		[SerializeField]public BattleMaintenanceData[] maintenances;	// バトルメンテナンス情報リスト
		
		public override void Execute ()
		{
			var serverData = ServerDataPool.Instance;

			// バトル情報を新しいものに差し替える.
			serverData.Clear(ServerDataPool.eDataType.BattleGetData);
			serverData.AddData(ServerDataPool.eDataType.BattleGetData, battles);
			
			// アリーナ情報を新しいものに差し替える.
			serverData.Clear(ServerDataPool.eDataType.ArenaStatusData);
			serverData.AddData(ServerDataPool.eDataType.ArenaStatusData, arena_info);
			
			// バトル報酬情報を新しいものに差し替える.
			serverData.Clear(ServerDataPool.eDataType.BattleRewardData);
			serverData.AddData(ServerDataPool.eDataType.BattleRewardData, battle_rewards);
			
			// バトルメンテナンス情報を新しいものに差し替える.
			serverData.Clear(ServerDataPool.eDataType.BattleMaintenanceData);
			serverData.AddData(ServerDataPool.eDataType.BattleMaintenanceData, maintenances);
			
			// The current user object is fetched before its category is cleared, then re-added
			// with the promotion flag updated. A null arena_info throws here, after the four
			// categories above have already been replaced.
			UserData userdata = UserData.GetData();
			userdata.is_promotion = arena_info.arena_status_enum == ArenaStatusData.eArenaStatus.Promotion;
			serverData.Clear(ServerDataPool.eDataType.UserData);
			serverData.AddData(ServerDataPool.eDataType.UserData, userdata);
			
			GoldBonusesData bonusesData = new GoldBonusesData();
			bonusesData.gold_bonus_count = arena_info.gold_bonus_count;
			// Unlike the finish response, the limit flag here comes only from the remaining bonus
			// count; for example, 0 gives true and 3 gives false. gold_count is left at its
			// default.
			bonusesData.is_limit_over = arena_info.gold_bonus_count == 0;
			serverData.Clear(ServerDataPool.eDataType.GoldBonusesData);
			serverData.AddData(ServerDataPool.eDataType.GoldBonusesData, bonusesData);
		}	
	}
}
