/*
 * Sends a shop item purchase to api/shops/buy_item as a JSON POST whose body carries the item id.
 * The reply is handled as a ShopBuyItemResponse, and this job adds no custom success or error
 * handling.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>ショップの商品を購入する.</summary>
    [System.Serializable]
    public class ItemBuyRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<ShopBuyItemResponse>
    {
        [System.Serializable]
        public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// ショップ商品母ID
            /// </summary>
            [UnityEngine.SerializeField]
            private int id;

            /// <summary>
            /// The private id is serialized because of SerializeField, so the JSON key the server
            /// receives is the field name id.
            /// </summary>
            public ReqParam(int _item_id)
            {
                id = _item_id;
            }
        }

        public ItemBuyRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }
        // リクエスト先の URLを作って返す
        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/shops/buy_item");
            }
        }
    }
}
