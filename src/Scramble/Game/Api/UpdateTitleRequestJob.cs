/*
 * Posts a title id as JSON to the update_title endpoint. The reply, an UpdateTitleResponse,
 * refreshes the pooled user record.
 */
using UnityEngine;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Game.Common;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class UpdateTitleRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<UpdateTitleResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private int title_id;
			#pragma warning restore 0649
			/// <summary>
			/// The parameter named data is the title id, stored unchanged in title_id.
			/// </summary>
			public ReqParam(int data) {
				title_id=data;
			}
		}
		#endregion

        #region 接続・通信系
        /// <summary>称号更新API
        /// <param name="param">リクエストパラメータ</param>
		public UpdateTitleRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}

		private static string URL {
			get {
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/users/update_title");
			}
		}
		#endregion
	}
}
