/*
 * Builds the battle-start request. User carries the player's deck number and static deck id, and
 * Enemy carries the opponent's user id and deck identifiers. ReqParam wraps both with the battle
 * id, room id, matching time and mode flags, and is POSTed as JSON. The reply is parsed as
 * BattleStartResponse.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	public class BattleStartRequestJob : AbstractApiRequestJob<BattleStartResponse>
	{
		public BattleStartRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{	
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/battles/start");}
		}

		[Serializable]
		public class User
		{
			[SerializeField]private int deck_no; 				// プレイヤーのデッキナンバー.
			[SerializeField]private int static_deck_id;		// プレイヤーの職業ごとの静的デッキID（職業ごとのデッキ以外の場合は不定値）
			public User(int _deck_no, int _static_deck_id)
			{
				deck_no = _deck_no;
				static_deck_id = _static_deck_id;
			}
		}

		[Serializable]
		public class Enemy
		{
			[SerializeField]private int user_id;				// 対戦相手ID
			[SerializeField]private int deck_no; 				// キャンペーンで配布したデッキNo
			[SerializeField]private int static_deck_id; 		// 対戦相手の職業ごとの静的デッキID（職業ごとのデッキ以外の場合は不定値）
			public Enemy(int _user_id, int _deck_no, int _static_deck_id)
			{
				user_id = _user_id;
				deck_no = _deck_no;
				static_deck_id = _static_deck_id;
			}
		}
		
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]private string battle_id; 			// 通知用バトルID.
			[SerializeField]private User user; 					// 自分の情報
			[SerializeField]private Enemy enemy;				// 相手の情報
			[SerializeField]private bool is_fixed_level;		// レベル固定かどうか
			[SerializeField]private bool is_exhibition;			// 展示用かどうか
			[SerializeField]private int matched_msec;			// マッチングにかかった時間.
			[SerializeField]private string room_id;				// ルームID.
			[SerializeField]private bool is_cpu_battle;			// CPU戦かどうか
			[SerializeField]private bool is_host;				// ホストかどうか

			/// <summary>
			/// _is_exhibition comes before _is_fixed_level here, while the fields are declared the
			/// other way round, so callers must follow this parameter order. Both are bools, so a
			/// swapped call still compiles. _is_ai is stored as is_cpu_battle.
			/// </summary>
			public ReqParam(string _battle_id, User _user, Enemy _enemy, bool _is_exhibition, bool _is_fixed_level, int _matched_msec, string _room_id, bool _is_ai, bool _is_host)
			{
				battle_id = _battle_id;
				user = _user;
				enemy = _enemy;
				is_fixed_level = _is_fixed_level;
				is_exhibition = _is_exhibition;
				matched_msec = _matched_msec;
				room_id = _room_id;
				is_cpu_battle = _is_ai;
				is_host = _is_host;
			}
		}
		
	}
}
