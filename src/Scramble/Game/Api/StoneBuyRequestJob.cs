using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	/// <summary>
	/// Buys gems by stone id. The reply is parsed as ShopInformationResponse, so the shop data in
	/// the pool is refreshed.
	/// </summary>
	[System.Serializable]
	public class StoneBuyRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<ShopInformationResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private int id;
			#pragma warning restore 0649
			public ReqParam(int _stone_id) {
				id=_stone_id;
			}
		}
		#endregion

        #region 接続・通信系
        /// <summary>ジェム購入API
        /// <param name="param">リクエストパラメータ</param>
		public StoneBuyRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}

		private static string URL {
			get {
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/shops/buy_stone");
			}
		}
		#endregion
	}
}
