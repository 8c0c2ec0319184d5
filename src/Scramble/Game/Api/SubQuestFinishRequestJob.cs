/*
 * Sends the outcome of an event sub-quest run as a JSON post to the event-quest finish endpoint.
 * The run is identified by user_event_quest_history_id, the same field that SubQuestStartResponse
 * pools, and the body also carries a result code and an Achievement object. SubQuestFinishResponse
 * handles the reply.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	public class SubQuestFinishRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<SubQuestFinishResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private int user_event_quest_history_id;
			[SerializeField]
			private int result;
			[SerializeField]
			private Achievement achievement;
			#pragma warning restore 0649
			/// <summary>
			/// The constructor stores all three arguments unchanged and checks none of them. Any
			/// range rules for result are left to the caller.
			/// </summary>
			public ReqParam(int _user_event_quest_history_id,int _result,Achievement _achievement) {
				user_event_quest_history_id=_user_event_quest_history_id;
				result=_result;
				achievement=_achievement;
			}
		}
		#endregion


        #region 接続・通信系
        /// <summary>
        /// サブクエストクリアレスポンスAPI
        /// </summary>
        /// <param name="param">リクエストパラメータ</param>
        public SubQuestFinishRequestJob(ReqParam param)
            : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {
        }

        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/event_quests/finish");
            }
        }
        #endregion
	}
}
