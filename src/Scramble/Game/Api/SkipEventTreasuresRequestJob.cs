/*
 * Builds a request that posts an event quest id as JSON to the event-quest skip endpoint. Its
 * reply is parsed as a SkipTreasuresResponse, the same type the regular quest skip uses, so both
 * skips pool their results the same way.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class SkipEventTreasuresRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<SkipTreasuresResponse> {
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private int event_quest_id;
			#pragma warning restore 0649
			public ReqParam(int _id) {
				event_quest_id=_id;
			}
		}
	    #region 接続・通信系
        /// <summary>イベントクエストのスキップ
        /// <param name="param">リクエストパラメータ</param>
        public SkipEventTreasuresRequestJob(ReqParam param)
            : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {
        }

        private static string URL
        {
            get
            {
                // URL is a static getter passed to the base constructor, so CreateApiURL builds
                // the address again each time a job is constructed.
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/event_quests/skip");
            }
        }
        #endregion
	}
}
