using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// 交換所　商品一覧
    /// </summary>
    [System.Serializable]
    public class ExchangeShopRequestJob : AbstractApiRequestJob<ExchangeShopResponse>
	{
        //================================================================================
        // Constructors.
        //================================================================================
        public ExchangeShopRequestJob() : base(URL, eRequestType.JSON_POST, null,null)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/shop_exchanges/get_exchange_shops"); } }
    }
}
