/*
 * Replaces the exchange shop data in the ServerDataPool with the reply: the user, the treasure
 * boxes, the shop list and the products of every shop. Both the shop list request and the exchange
 * request have their replies handled here.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// 交換所　商品一覧
    /// 
    /// pool更新要
    /// </summary>
    [System.Serializable]
    public class ExchangeShopResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserData user = default(UserData);
        [SerializeField]
        public ShopExchangeData[] shop_exchanges = default(ShopExchangeData[]);
        [SerializeField]
        public TreasureBoxData[] treasures = default(TreasureBoxData[]);

        //================================================================================
        // Execute.
        //================================================================================
        public ExchangeShopResponse()
		{

		}

		public override void Execute()
		{
            ServerDataPool pool = ServerDataPool.Instance;

            pool.Clear(ServerDataPool.eDataType.ShopExchangeTreasureData);
            pool.Clear(ServerDataPool.eDataType.UserData);
            pool.Clear(ServerDataPool.eDataType.ShopExchangeData);
            // Products are cleared only once and each shop's product array is then added in turn,
            // so the products of every shop end up under one type.
            pool.Clear(ServerDataPool.eDataType.ShopExchangeProductData);

            pool.AddData(ServerDataPool.eDataType.ShopExchangeTreasureData, treasures);
            pool.AddData(ServerDataPool.eDataType.UserData, user);
            pool.AddData(ServerDataPool.eDataType.ShopExchangeData, shop_exchanges);

            // Only products nested inside each shop are stored; there is no separate product array
            // in the reply.
            foreach (ShopExchangeData sed in shop_exchanges)
            {
                pool.AddData(ServerDataPool.eDataType.ShopExchangeProductData, sed.shop_exchange_products);
            }

        }
    }
}
