/*
 * Request job that reports the end of an event-quest battle as a JSON POST. It carries the battle
 * history id, the result, the elapsed time, an Achievement object and the event quest history id.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api{
public class EventQuestBattleFinishRequestJob : AbstractApiRequestJob<EventQuestBattleFinishResponse>
{
	public EventQuestBattleFinishRequestJob(EventQuestBattleFinishRequestJob.ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) {}

	static string URL
	{
		get
		{
			return ServerURL.CreateApiURL("api/event_quests/fragment_battle_finish");
		}
	}

	[System.Serializable]
	public class ReqParam : AbstractHttpJsonRequestParam
	{
		[SerializeField] int user_battle_history_id;
		[SerializeField] int result;
		[SerializeField] int elapsed_time;
		[SerializeField] Achievement achievement;
		[SerializeField] int user_event_quest_history_id;

		/// <summary>
		/// The argument named _event_quest_id is stored in user_event_quest_history_id, so whatever
		/// is passed here is sent under that field name.
		/// </summary>
		public ReqParam(int _user_battle_history_id, int _result, int _elapsed_time, Achievement _achievement, int _event_quest_id)
		{
			user_battle_history_id = _user_battle_history_id;
			result = _result;
			elapsed_time = _elapsed_time;
			achievement = _achievement;
            user_event_quest_history_id = _event_quest_id;
		}
	}
}
}
