/*
 * Saves the start reply, which is the run's history id and the is_matching flag, as a single
 * EventQuestStartData in the ServerDataPool, replacing any earlier entry.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト開始 レスポンス
    /// 
    /// pool更新要
    /// event_quest_start_data
    /// </summary>
    [System.Serializable]
    public class EventQuestStartResponse : AbstractApiResponse
	{
        [SerializeField]
        public int user_event_quest_history_id = default(int);
        [SerializeField]
		public bool is_matching = default(bool);

        //================================================================================
        // Execute.
        //================================================================================
        public EventQuestStartResponse()
		{

		}

		public override void Execute()
		{
            // The history id kept here has the same name as the id sent later by the finish and
            // open treasure box requests.
            EventQuestStartData lES = new EventQuestStartData();
            lES.user_event_quest_history_id = user_event_quest_history_id;
            lES.is_matching = is_matching;

            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.EventQuestStartData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.EventQuestStartData, lES);
        }
    }
}
