/*
 * Request job that announces the start of an event-quest battle with a JSON POST. Its parameter
 * nests a User holding a deck number and an Enemy holding a user id and deck number. It also
 * carries the matching time, room id, CPU flag, event quest history id and host flag.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Api{
	public class EventQuestBattleStartRequestJob : AbstractApiRequestJob<EventQuestBattleStartResponse>
	{
		public EventQuestBattleStartRequestJob(EventQuestBattleStartRequestJob.ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) {}

		static string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/event_quests/fragment_battle_start");
			}
		}

		[System.Serializable]
		public class User
		{
			/// <summary>
			/// SerializeField makes Unity serialize these private fields, so the nested objects are
			/// written out along with ReqParam.
			/// </summary>
			[SerializeField]
			private int deck_no;
			public User(int _deck_no)
			{
				deck_no = _deck_no;
			}
		}

		[System.Serializable]
		public class Enemy
		{
			[SerializeField]
			private int user_id;
			[SerializeField]
			private int deck_no;
			public Enemy(int _user_id, int _deck_no)
			{
				user_id = _user_id;
				deck_no = _deck_no;
			}
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField] User user;
			[SerializeField] Enemy enemy;
			[SerializeField] int matched_msec;
			[SerializeField] string room_id;
			[SerializeField] bool is_cpu_battle;
			[SerializeField] int user_event_quest_history_id;
			[SerializeField] bool is_host;

			/// <summary>
			/// _is_ai is stored as is_cpu_battle, and _event_quest_id is stored as
			/// user_event_quest_history_id.
			/// </summary>
			public ReqParam(EventQuestBattleStartRequestJob.User _user, EventQuestBattleStartRequestJob.Enemy _enemy, int _matched_msec, string _room_id, bool _is_ai, int _event_quest_id, bool _is_host)
			{
				user = _user;
				enemy = _enemy;
				matched_msec = _matched_msec;
				room_id = _room_id;
				is_cpu_battle = _is_ai;
                user_event_quest_history_id = _event_quest_id;
				is_host = _is_host;
			}
		}
	}
}
