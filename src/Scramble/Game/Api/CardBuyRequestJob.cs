/*
 * POSTs a card id and purchase count to the card-purchase endpoint. The reply is parsed as
 * ShopBuyCardResponse.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class CardBuyRequestJob : AbstractApiRequestJob<ShopBuyCardResponse>
	{
		public CardBuyRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/shops/buy_card");}
		}
		
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]private int id;			// カードID
			[SerializeField]private int count;		// 購入数

			/// <summary>
			/// _card_id is serialized under the JSON field name "id", since JsonUtility uses field
			/// names.
			/// </summary>
			public ReqParam(int _card_id, int _count)
			{
				id = _card_id;
				count = _count;
			}
		}
	}
}
