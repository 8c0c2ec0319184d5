/*
 * Request job for the event quest continue step. It posts the chosen event quest id as a JSON body
 * to api/event_quests/continue, and the reply is handled as an EventQuestContinueResponse. The URL
 * is built by ServerURL.CreateApiURL each time the property is read.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト挑戦権利を使用～クエスト開始前
    /// 
    /// </summary>
    public class EventQuestContinueRequestJob : AbstractApiRequestJob<EventQuestContinueResponse>
    {
        //================================================================================
        // Request
        //================================================================================
        [Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// Serialized under this name as the only field of the JSON body; it is set only
            /// through the constructor.
            /// </summary>
            [SerializeField]
            int event_quest_id;
            /// <summary>
            /// The id is sent as an int here, while the start request sends its event_quest_id as a
            /// string.
            /// </summary>
            public ReqParam(int _event_quest_id)
            {
                event_quest_id = _event_quest_id;
            }
        }

        //================================================================================
        // Constructors.
        //================================================================================
        public EventQuestContinueRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/event_quests/continue"); } }

    }
}
