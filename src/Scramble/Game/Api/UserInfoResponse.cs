/*
 * Handles the home user-info reply, which fills much of the client state in one pass. It stores
 * the user, decks and cards, and replaces titles, icons, login bonuses, bingo missions, campaigns,
 * battle rewards, banners and, when present, lord data. It copies the gift count, home badge flags
 * and season fields into static members. It derives the deck badge from the cards and then
 * refreshes the footer badge.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	
	[System.Serializable]
	public class UserInfoResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserData user;

		[SerializeField]
		public UserCardData[] user_cards;
		
		[SerializeField]
		public UserMyDeckData[] decks;

		[SerializeField]
		public UserTitleData[] user_titles;

		[SerializeField]
		public UserIconData[] user_icons;

		[SerializeField]
		public LoginBonusData[] gain_login_bonuses;

		[SerializeField]
		public UserBingoMissionData[] user_bingo_missions;

		[SerializeField]
		private int user_gift_count;

		[SerializeField]
		private UserLordDataAll current_all_user_lords;

		[SerializeField]
		public BannerData[] banners;

		[SerializeField]
		public bool new_info_flag;

		[SerializeField]
		public bool event_quest_batch_flag;

		[SerializeField]
		public bool shop_batch_flag;

		[SerializeField]
		public bool shop_exchange_batch_flag;

		[SerializeField]
		public bool guild_batch_flag;

		[SerializeField]
		public bool sot_ch_batch_flag;

		[SerializeField]
		public bool event_battle_batch_flag;

		[SerializeField]
		public bool deck_batch_flag;

		[SerializeField]
		public bool gacha_batch_flag;

		[SerializeField]
		public bool is_season_reset;

		[SerializeField]
		public int prev_season_arena_rank;

		[SerializeField]
		public long league_term_end_at;

		[SerializeField]
		public CampaignData[] campaigns;

		[SerializeField]
		public BattleRewardData[] battle_rewards;

		public override void Execute()
		{
			ServerDataPool dataPool = ServerDataPool.Instance;
			// User, decks and cards are added without a Clear first, unlike the types after them,
			// which are all cleared before their add.
			dataPool.AddData(ServerDataPool.eDataType.UserData, user);
			dataPool.AddData(ServerDataPool.eDataType.UserMyDeckData, decks);
			dataPool.AddData(ServerDataPool.eDataType.UserCardData, user_cards);
			dataPool.Clear(ServerDataPool.eDataType.UserTitleData);
			dataPool.AddData(ServerDataPool.eDataType.UserTitleData, user_titles);
			dataPool.Clear(ServerDataPool.eDataType.UserIconData);
			dataPool.AddData(ServerDataPool.eDataType.UserIconData, user_icons);
			dataPool.Clear(ServerDataPool.eDataType.UserLoginBonusData);
			dataPool.AddData(ServerDataPool.eDataType.UserLoginBonusData, gain_login_bonuses);
			dataPool.Clear(ServerDataPool.eDataType.UserBingoMissionData);
			dataPool.AddData(ServerDataPool.eDataType.UserBingoMissionData, user_bingo_missions);
			dataPool.Clear(ServerDataPool.eDataType.CampaignData);
			dataPool.AddData(ServerDataPool.eDataType.CampaignData, campaigns);
			dataPool.Clear(ServerDataPool.eDataType.BattleRewardData);
			dataPool.AddData(ServerDataPool.eDataType.BattleRewardData, battle_rewards);

			// Gift state is kept in static fields. get_gift_list is reset so the gift list counts
			// as not yet fetched.
			UserData.user_gift_count = user_gift_count;
			UserData.get_gift_list = false;

			// Lord data is optional. When it is absent, the cached lord data and lord power-up
			// materials stay as they were.
			if (current_all_user_lords != null)
			{
				// Repackages the lord list, equipment and active lord id into a UserLordsData
				// entry. The lord materials go into their own pool type.
				UserLordsData _user_lord_data = new UserLordsData();
				_user_lord_data.user_lords = current_all_user_lords.user_lords;
				_user_lord_data.lord_equipments = current_all_user_lords.lord_equipments;
				_user_lord_data.active_user_lord_id = current_all_user_lords.active_user_lord_id;
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserLordData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserLordData, _user_lord_data);
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserLordPowerUpMaterialData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserLordPowerUpMaterialData, current_all_user_lords.user_lord_materials);
			}
			// Banners are replaced after the lord block.
			dataPool.Clear(ServerDataPool.eDataType.BannerData);
			dataPool.AddData(ServerDataPool.eDataType.BannerData, banners);

			HomeBadgeFlagsData.is_new_info_flag = new_info_flag;
			HomeBadgeFlagsData.is_event_quest_batch_flag = event_quest_batch_flag;
			HomeBadgeFlagsData.is_shop_batch_flag = shop_batch_flag;
			HomeBadgeFlagsData.is_shop_exchange_batch_flag = shop_exchange_batch_flag;
			HomeBadgeFlagsData.is_guild_batch_flag = guild_batch_flag;
			HomeBadgeFlagsData.is_sot_ch_batch_flag = sot_ch_batch_flag;
			HomeBadgeFlagsData.is_event_battle_batch_flag = event_battle_batch_flag;
			HomeBadgeFlagsData.is_gacha_batch_flag = gacha_batch_flag;
			// The deck badge is computed here rather than copied. It starts false and turns true
			// for the first card flagged is_new or isNewAdding.
			HomeBadgeFlagsData.is_deck_batch_flag = false;

			// For example, with three cards where only the second has isNewAdding set, the loop
			// sets the flag and stops at index 1.
			for (int i = 0; i < user_cards.Length; i++)
			{
				if (user_cards[i].is_new == true || user_cards[i].isNewAdding == true)
				{
					HomeBadgeFlagsData.is_deck_batch_flag = true;
					break;
				}
			}

			// Called after every badge flag is set, so the footer sees the values just written.
			HomeBadgeFlagsData.UpdateFooterBadge();

			// Season fields go into static members of UserData, not into the pool.
			UserData.is_season_reset = is_season_reset;
			UserData.prev_season_arena_rank = prev_season_arena_rank;
			UserData.league_term_end_at = league_term_end_at;
		}
	}
}
