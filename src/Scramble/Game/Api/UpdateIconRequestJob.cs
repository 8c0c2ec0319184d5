/*
 * Posts the chosen icon id as JSON to the update_icon endpoint. UpdateIconResponse replaces the
 * pooled user record with the one that comes back.
 */
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {

	[System.Serializable]
	public class UpdateIconRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<UpdateIconResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[UnityEngine.SerializeField]
			private int icon_id;
			#pragma warning restore 0649
			/// <summary>
			/// The parameter named data is the icon id itself.
			/// </summary>
			public ReqParam(int data) {
				icon_id=data;
			}
		}
		#endregion

        #region 接続・通信系
        /// <summary>アイコン更新API
        /// <param name="param">リクエストパラメータ</param>
		public UpdateIconRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}

		private static string URL {
			get {
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/users/update_icon");
			}
		}
		#endregion
	}
}
