/*
 * Posts the history id of a sub-quest run, plus a flag for whether to open its treasure box, as
 * JSON to the event-quest open_treasure_box endpoint. SubQuestOpenTreasureBoxResponse handles the
 * reply.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	public class SubQuestOpenTreasureBoxRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<SubQuestOpenTreasureBoxResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private int user_event_quest_history_id;
            [SerializeField]
            private bool is_open_treasure_box;
			#pragma warning restore 0649
            public ReqParam(int _user_event_quest_history_id, bool _is_open_treasure_box)
            {
				user_event_quest_history_id	= _user_event_quest_history_id;
                is_open_treasure_box = _is_open_treasure_box;
			}
		}
		#endregion
		#region 接続・通信系
		/// <summary>宝の蓋を開けたときのAPI 
		/// <param name="param">リクエストパラメータ</param>
		public SubQuestOpenTreasureBoxRequestJob(ReqParam reqParam) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, reqParam) {
		}

		/// <summary>
		/// URL is a static getter, so the address is rebuilt through CreateApiURL each time a job
		/// is constructed.
		/// </summary>
		private static string URL {
			get {
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/event_quests/open_treasure_box");
			}
		}
		#endregion
	}
}
