/*
 * Turns the server's reply for starting an event quest battle into client state in the shared
 * ServerDataPool singleton. Execute builds a new BattleStartData from the battle history id, the
 * arena fields of the pooled UserData and the arena info. It then writes levels, lord data and
 * decks into the player and enemy entries of the pooled BattleUserList and shuffles them. Finally
 * it replaces the pooled arena status and stores the user record again with its promotion flag. It
 * relies on the UserData and BattleUserData lists already being in the pool.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	/// <summary>
	/// イベントクエスト バトルスタートレスポンス
	/// 
	/// pool更新要
	/// ユーザー情報
	/// バトルユーザー情報
	/// pvp情報
	/// battle_start_data
	/// arena_info
	/// </summary>
	[System.Serializable]
	public class EventQuestBattleStartResponse : AbstractApiResponse
	{

		/// <summary>
		/// Id of the battle history record, copied into BattleStartData.battle_history_id; it is a
		/// different value from user_event_quest_history_id below.
		/// </summary>
		[SerializeField]
		int user_battle_history_id = default(int);
		[SerializeField]
		BattleUserData.Deck user_deck = default(BattleUserData.Deck);
		[SerializeField]
		BattleUserData.Deck enemy_deck = default(BattleUserData.Deck);
		[SerializeField]
		int user_level = default(int);
		[SerializeField]
		int enemy_level = default(int);
		[SerializeField]
		LordSetData user_lord = default(LordSetData);
		[SerializeField]
		LordSetData enemy_lord = default(LordSetData);
		[SerializeField]
		ArenaStatusData arena_info = default(ArenaStatusData);
        [SerializeField]
        int user_event_quest_history_id = default(int);

        //================================================================================
        // Execute.
        //================================================================================
        public EventQuestBattleStartResponse()
		{

		}

		public override void Execute()
		{
			ServerDataPool pool = ServerDataPool.Instance;
			// Arena point, rank and max rank are read from the first pooled UserData entry before
			// UserData is cleared and added again at the end of Execute.
			UserData lUserData = pool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
			// Cleared before adding, so the pool holds only this battle's start data.
			pool.Clear(ServerDataPool.eDataType.BattleStartData);
			BattleStartData lBSD = new BattleStartData();
			lBSD.battle_history_id = user_battle_history_id;
			lBSD.arena_point = lUserData.arena_point;
			lBSD.arena_rank = lUserData.arena_rank;
			lBSD.max_arena_rank = lUserData.max_arena_rank;
			lBSD.arena_info = arena_info;
            lBSD.user_event_quest_history_id = user_event_quest_history_id;
			pool.AddData(lBSD);

			BattleUserList lBUL = pool.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
			lBUL.GetPlayer().level = user_level;
			lBUL.GetEnemy().level = enemy_level;

			lBUL.GetPlayer().lordData = user_lord;
			lBUL.GetEnemy().lordData = enemy_lord;

            //プレイヤーのデッキにロードデータを持たせる
            user_deck.lordLevel = user_lord.level;
            //相手のデッキにロードデータを持たせる
            enemy_deck.lordLevel = enemy_lord.level;

			// The lord levels are copied onto both decks before SetDeck takes them, so each side's
			// deck carries its lord's level.
			lBUL.GetPlayer().SetDeck(user_deck);
			lBUL.GetEnemy().SetDeck(enemy_deck);
			// Shuffling comes after both SetDeck calls, so it covers both new decks.
			lBUL.ShuffleAllDeck();

            pool.Clear(ServerDataPool.eDataType.ArenaStatusData);
            pool.AddData(ServerDataPool.eDataType.ArenaStatusData, arena_info);

            UserData userData = UserData.GetData();
            // is_promotion is true only when the arena status is Promotion and is set back to
            // false for any other status.
            userData.is_promotion = (arena_info.arena_status_enum == ArenaStatusData.eArenaStatus.Promotion);

            pool.Clear(ServerDataPool.eDataType.UserData);
            pool.AddData(ServerDataPool.eDataType.UserData, userData);
        }
    }
}
