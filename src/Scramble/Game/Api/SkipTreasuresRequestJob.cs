/*
 * Posts a quest detail id as JSON to the quest skip endpoint. The reply is decoded as a
 * SkipTreasuresResponse, which refreshes the pooled user, item, treasure and overflow data.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class SkipTreasuresRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<SkipTreasuresResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private int quest_detail_id;
			#pragma warning restore 0649
			public ReqParam(int _id) {
				// The id goes into quest_detail_id, the only value in the request body.
				quest_detail_id=_id;
			}
		}
		#endregion

        #region 接続・通信系
        /// <summary>[Get]宝触ったときの挙動
        /// <param name="param">リクエストパラメータ</param>
		public SkipTreasuresRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}

		private static string URL {
			get {
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/quests/skip");
			}
		}
		#endregion
	}
}
