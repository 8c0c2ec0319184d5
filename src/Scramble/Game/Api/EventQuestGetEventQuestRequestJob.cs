using System;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト一覧情報リクエスト
    /// 
    /// </summary>
    public class EventQuestGetEventQuestRequestJob : AbstractApiRequestJob<EventQuestGetEventQuestResponse>
    {
        //================================================================================
        // Constructors.
        //================================================================================
        public EventQuestGetEventQuestRequestJob() : base(URL,eRequestType.JSON_POST,null,null)
		{
		}

		//================================================================================
		// URL
		//================================================================================
		private static String URL { get { return ServerURL.CreateApiURL("api/event_quests/get_event_quest"); } }

	}
}
