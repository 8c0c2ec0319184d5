/*
 * Request job that reports the end of an event quest. It posts the run's history id, a result
 * value and an Achievement object as JSON to api/event_quests/finish. The reply is handled as an
 * EventQuestFinishResponse.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト終了
    /// 
    /// </summary>
    public class EventQuestFinishRequestJob : AbstractApiRequestJob<EventQuestFinishResponse>
    {
        //================================================================================
        // Request
        //================================================================================
        [Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// Has the same name as the id that EventQuestStartResponse stores in
            /// EventQuestStartData and that the open treasure box request sends.
            /// </summary>
            [SerializeField]
            int user_event_quest_history_id;
			[SerializeField]
            int result;
            [SerializeField] Achievement achievement; // 強制通過などプレイヤーが行った不正行為を明示する値

			/// <summary>
			/// The constructor copies all three values as given and checks none of them.
			/// </summary>
			public ReqParam(int _user_event_quest_history_id,int _result,Achievement _achievement)
            {
                user_event_quest_history_id = _user_event_quest_history_id;
                result = _result;
                achievement = _achievement;
            }
        }

        //================================================================================
        // Constructors.
        //================================================================================
        public EventQuestFinishRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/event_quests/finish"); } }

    }
}
