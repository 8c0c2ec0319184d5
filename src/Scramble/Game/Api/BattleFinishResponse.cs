/*
 * Applies the battle-finish reply to ServerDataPool. Each category is cleared and then refilled,
 * and several top-level fields are combined into BattleFinishData, GoldBonusesData and
 * ResultCrushFortBonusData. Gold gained is computed from the pooled UserData before that entry is
 * replaced, so the read of the previous user must stay ahead of the UserData swap.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleFinishResponse : AbstractApiResponse
	{
		// ユーザ情報
		[SerializeField]public UserData user; 
		/// <summary>
		/// user, arena_info and the other objects are read directly, so a reply missing user or
		/// arena_info throws partway and leaves earlier categories already replaced.
		/// </summary>
		public override void Execute ()
		{
			// 報酬リストを差し替え.
			var serverData = ServerDataPool.Instance;
			serverData.Clear(ServerDataPool.eDataType.RewardBasicData);
			serverData.AddData(ServerDataPool.eDataType.RewardBasicData, reward);

			// ランキング情報を差し替え
			serverData.Clear(ServerDataPool.eDataType.ResultRankingData);
			serverData.AddData(ServerDataPool.eDataType.ResultRankingData, ranking);

			// バトル終了情報を差し替え
			serverData.Clear(ServerDataPool.eDataType.BattleFinishData);
			// Combines top-level reply fields with the rank values carried on the new user object
			// into one pooled record.
			BattleFinishData bfd = new BattleFinishData();
			bfd.battle_id = battle_id;
			bfd.treasure_box_id = treasure_box_id;
			bfd.treasure_box_open_cost = treasure_box_open_cost;	
			bfd.arena_rank = user.arena_rank;
			bfd.max_arena_rank = user.max_arena_rank;
			bfd.is_guild_event = is_guild_event;
			bfd.is_campaign_box = is_campaign_box;
			bfd.campaign_ids = campaign_ids;
			
			serverData.AddData(ServerDataPool.eDataType.BattleFinishData, bfd);

            // 差分を別途保存する
            // 結果画面で　獲得:999 -> 999999999になることがあるとの報告があり
            UserData previousUser = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            var previousGold = previousUser.gold;

			// ユーザー情報を差し替え
			serverData.Clear(ServerDataPool.eDataType.UserData);
			serverData.AddData(ServerDataPool.eDataType.UserData, user);
            
            GoldBonusesData bonusesData = new GoldBonusesData();
            // Gold gained is the difference from the previous user; for example, previous 1000 and
            // new 1250 give gold_count 250. No change gives 0, and then is_limit_over is true.
            bonusesData.gold_count = user.gold - previousGold;
            bonusesData.is_limit_over = user.gold - previousGold == 0;
            bonusesData.gold_bonus_count = arena_info.gold_bonus_count;
			serverData.Clear(ServerDataPool.eDataType.GoldBonusesData);
			serverData.AddData(ServerDataPool.eDataType.GoldBonusesData, bonusesData);

			// アリーナ情報を差し替え
			serverData.Clear(ServerDataPool.eDataType.ArenaStatusData);
			serverData.AddData(ServerDataPool.eDataType.ArenaStatusData, arena_info);

			// アチーブメント情報を差し替え
			serverData.Clear(ServerDataPool.eDataType.AchievementData);
			serverData.AddData(ServerDataPool.eDataType.AchievementData, achievement_ids);
			
			// イベントバトルのクリア条件情報を差し替え
			serverData.Clear(ServerDataPool.eDataType.EventConditionData);
			serverData.AddData(ServerDataPool.eDataType.EventConditionData, event_battle_condition);

			// フレンドコロシアム情報を差し替え
			serverData.Clear(ServerDataPool.eDataType.UserColiseumData);
			serverData.AddData(ServerDataPool.eDataType.UserColiseumData, user_coliseum);

			// 戦場攻略情報 
			ResultCrushFortBonusData crushFort = new ResultCrushFortBonusData();
			crushFort.is_crush_fort_campaign = is_crush_fort_campaign;
			crushFort.crush_fort_bonuses = crush_fort_bonuses;
			serverData.Clear(ServerDataPool.eDataType.ResultCrushFortBonusData);
			serverData.AddData(ServerDataPool.eDataType.ResultCrushFortBonusData, crushFort);
		}

		[SerializeField]public string battle_id;									// バトルid（通知用バトルid）
		[SerializeField]public RewardBasicData reward;								// 獲得報酬
		[SerializeField]public int treasure_box_id;								// 宝箱ID
		[SerializeField]public int treasure_box_open_cost;							// 宝箱空けるのに使うスタミナ
		[SerializeField]public bool is_campaign_box;								// キャンペーン中の宝箱かどうか
		[SerializeField]public int[] campaign_ids;									// 適用中のキャンペーンID
		[SerializeField]public ResultRankingData ranking;                       	// ランキング情報
		[SerializeField]public ArenaStatusData arena_info;							// アリーナ情報
		[SerializeField]public bool is_guild_event;									// ギルドイベントで使用したか
		[SerializeField]public AchievementData[] achievement_ids;					// アチーブメント情報
		[SerializeField]public EventConditionData event_battle_condition;			// イベントバトルのステータス
		[SerializeField]public UserColiseumData user_coliseum;						// フレンドコロシアム情報
		[SerializeField]public bool is_crush_fort_campaign;                      	// 戦場攻略キャンペーンが実施されているかどうか
		[SerializeField]public CrushFortBonusData[] crush_fort_bonuses;				// 攻略した拠点別キャンペーンボーナス情報
	}
}
