/*
 * Posts a gold purchase to the buy_gold endpoint and reads the reply as a ShopBuyGoldResponse.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Norberex.BaseSystem.Http;

	using Scramble.Lib.Api;

	[Serializable]
	public class GoldBuyRequestJob: AbstractApiRequestJob<ShopBuyGoldResponse>
	{
		/// <summary>
		/// The constructor's gold id is sent in the JSON body under the field name id.
		/// </summary>
		[Serializable]
		public class ReqParam: AbstractHttpJsonRequestParam 
		{
			[SerializeField]
			private int id;

			public ReqParam( int _gold_id )
			{
				id = _gold_id;
			}
		}

		public GoldBuyRequestJob( ReqParam param )
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param )
		{
			
		}

		static private string URL
		{
			get
			{ 
				return  ServerURL.CreateApiURL("api/shops/buy_gold");
			}
		}
	}
}
