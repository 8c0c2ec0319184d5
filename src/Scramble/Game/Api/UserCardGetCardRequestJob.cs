/*
 * Posts a user id as JSON to the get_card endpoint. UserCardGetCardResponse writes the returned
 * card list into the pool.
 */
using UnityEngine;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	public class UserCardGetCardRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<UserCardGetCardResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private string user_id;
			#pragma warning restore 0649
			/// <summary>
			/// The user id is sent as a string.
			/// </summary>
			public ReqParam(string _user_id) {
				user_id=_user_id;
			}
		}
		#endregion

        #region 接続・通信系
        /// <summary>[Get]ユーザカードデータAPI
        /// <param name="param">リクエストパラメータ</param>
		public UserCardGetCardRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}

		private static string URL {
			get {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/user_cards/get_card");
			}
		}
		#endregion
	}
}
