/*
 * Execute merges the battle-start reply with state already in ServerDataPool. It builds
 * BattleStartData from the new history id plus arena fields of the user pooled before this reply.
 * It edits the pooled BattleUserList in place (levels, lord data and decks) and shuffles every
 * deck. Finally it replaces arena info and updates the user's promotion flag.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleStartResponse : AbstractApiResponse
	{
		[SerializeField]private int user_battle_history_id;				// 戦歴ID
		[SerializeField]private BattleUserData.Deck user_deck;			// ユーザのデッキ
		[SerializeField]private BattleUserData.Deck enemy_deck; 		// 相手のデッキ
		[SerializeField]private LordSetData user_lord;					// ユーザのロード情報
		[SerializeField]private LordSetData enemy_lord;					// 敵対プレイヤーのロード情報
		[SerializeField]private int user_level;							// ユーザのプレイヤーレベル
		[SerializeField]private int enemy_level;                     	// 敵対するプレイヤーのレベル
		[SerializeField]private ArenaStatusData arena_info;				// アリーナ情報

		public override void Execute()
		{
			var serverData = ServerDataPool.Instance;
			var userData = serverData.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData; // userは常に[0]に入っているので

			serverData.Clear(ServerDataPool.eDataType.BattleStartData);
			BattleStartData bd = new BattleStartData();		
			bd.battle_history_id = user_battle_history_id;
			// These arena values come from the user pooled before this reply, not from the reply
			// itself.
			bd.arena_point = userData.arena_point;
			bd.arena_rank = userData.arena_rank;
			bd.max_arena_rank = userData.max_arena_rank;
		    bd.arena_info = arena_info;
			serverData.AddData(bd);
		
			// ユーザーリストのキーで差し替え(対戦開始時に対戦相手が上書きされるため、差し替え不可).
			var userList = serverData.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;		
			userList.GetPlayer().level = user_level;
			userList.GetEnemy().level = enemy_level;	
			userList.GetPlayer().lordData = user_lord;
			userList.GetEnemy().lordData = enemy_lord;

			// デッキリストを再構築
			user_deck.lordLevel = user_lord.level;
			enemy_deck.lordLevel = enemy_lord.level;
			userList.GetPlayer().SetDeck(user_deck);
			userList.GetEnemy().SetDeck(enemy_deck);
			// The shuffle runs after both SetDeck calls, so it is the new decks that get shuffled.
			userList.ShuffleAllDeck();

			serverData.Clear(ServerDataPool.eDataType.ArenaStatusData);
			serverData.AddData(ServerDataPool.eDataType.ArenaStatusData, arena_info);

			// Same promotion-flag update as in the get-battle response: the user is fetched before
			// the clear and re-added with the flag changed.
			UserData userdata = UserData.GetData();
			userdata.is_promotion = arena_info.arena_status_enum == ArenaStatusData.eArenaStatus.Promotion;
			serverData.Clear(ServerDataPool.eDataType.UserData);
			serverData.AddData(ServerDataPool.eDataType.UserData, userdata);
		}
	}
}
