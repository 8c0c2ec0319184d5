/*
 * Prepares local battle state from the mimic battle start reply. Execute clears any previous
 * BattleStartData and adds a new one carrying the battle history id, the guild mimic battle id and
 * the arena ranks of the first UserData entry. It then fills the player and enemy of the
 * BattleUserList with levels, lord data and decks before shuffling both decks.
 */
using System;
using UnityEngine;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class GuildStartMimicBattleResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public int guild_mimic_battle_id = 0;

		[SerializeField]
		private int user_battle_history_id;
		[SerializeField]
		private BattleUserData.Deck user_deck;
		[SerializeField]
		private BattleUserData.Deck enemy_deck;
		[SerializeField]
		private int user_level;
		[SerializeField]
		private int enemy_level;
		[SerializeField]
		private LordSetData user_lord;
		[SerializeField]
		private LordSetData enemy_lord;

		public GuildStartMimicBattleResponse() {}

		public override void Execute()
		{
			Scramble.Lib.Api.ServerDataPool tServePool = ServerDataPool.Instance;
			UserData tUser = tServePool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

			// 既存のバトルのデータをクリアしておく
			tServePool.Clear(ServerDataPool.eDataType.BattleStartData);

			// バトルステータス情報
			BattleStartData start = new BattleStartData();
			start.battle_history_id = this.user_battle_history_id;
			start.arena_rank = tUser.arena_rank;
			start.max_arena_rank = tUser.max_arena_rank;
			start.guild_mimic_battle_id = this.guild_mimic_battle_id;
			tServePool.AddData(start);

			// バトルユーザー情報
			BattleUserList list = tServePool.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
			list.GetPlayer().level = this.user_level;
			list.GetEnemy().level = this.enemy_level;
			list.GetPlayer().lordData = this.user_lord;
			list.GetEnemy().lordData = this.enemy_lord;
			// Each lord's level is copied into its deck before SetDeck, so the deck handed over
			// already carries it; user_lord, enemy_lord and both decks must be present or these
			// lines throw.
			this.user_deck.lordLevel = this.user_lord.level;
			this.enemy_deck.lordLevel = this.enemy_lord.level;
			list.GetPlayer().SetDeck(this.user_deck);
			list.GetEnemy().SetDeck(this.enemy_deck);
			list.ShuffleAllDeck();
		}
	}
};
