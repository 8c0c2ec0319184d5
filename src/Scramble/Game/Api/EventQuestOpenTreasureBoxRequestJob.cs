/*
 * Request job for the event quest treasure box. It posts the history id of a quest run and a flag
 * for whether to open its treasure box to api/event_quests/open_treasure_box. The reply is handled
 * as an EventQuestOpenTreasureBoxResponse.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ステージ入手用宝箱を開く
    /// 
    /// </summary>
    public class EventQuestOpenTreasureBoxRequestJob : AbstractApiRequestJob<EventQuestOpenTreasureBoxResponse>
    {
        //================================================================================
        // Request
        //================================================================================
        [Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// Has the same name as the history id that the finish request sends and that
            /// EventQuestStartData holds.
            /// </summary>
            [SerializeField]
            int user_event_quest_history_id;
			[SerializeField]
			bool is_open_treasure_box;
			/// <summary>
			/// Both values are copied unchanged and become the two fields of the JSON body.
			/// </summary>
			public ReqParam(int _user_event_quest_history_id,bool _is_open_treasure_box)
            {
                user_event_quest_history_id = _user_event_quest_history_id;
				is_open_treasure_box = _is_open_treasure_box;
			}
        }

        //================================================================================
        // Constructors.
        //================================================================================
        public EventQuestOpenTreasureBoxRequestJob(ReqParam reqParam) : base(URL, eRequestType.JSON_POST, null, reqParam)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/event_quests/open_treasure_box"); } }

    }
}
