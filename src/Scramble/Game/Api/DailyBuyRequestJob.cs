/*
 * Buys one daily-shop product by posting its ID as JSON to the buy_product path. The reply is
 * parsed as ShopBuyDailyResponse.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	/// <summary>デイリーショップ購入リクエストジョブ</summary>
	[System.Serializable]
	public class DailyBuyRequestJob : AbstractApiRequestJob<ShopBuyDailyResponse>
	{
		/// <summary> リクエストパラム</summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>商品ID</summary>
			[SerializeField]
			private int id;

			/// <summary>ショップ購入のリクエストパラムを作成します。</summary>
			public ReqParam(int _id)
			{
				// The single field id is the whole request body.
				id = _id;
			}
		}


		/// <summary>デイリーショップ購入リクエストJOBの生成</summary>
		public DailyBuyRequestJob(ReqParam param) : base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{		
		}
		
		
		/// <summary>リクエストURL</summary>
		static private string URL
		{
			get{
				return ServerURL.CreateApiURL("api/shops/buy_product");
			}
		}
	}
}
