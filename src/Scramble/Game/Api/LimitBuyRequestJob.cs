/*
 * Sends a pack purchase to api/shops/buy_pack as a JSON POST whose body carries the pack id. The
 * reply is handled as a ShopBuyPackResponse, and this job adds no custom success or error
 * handling.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>ショップの商品を購入する.</summary>
    [System.Serializable]
    public class LimitBuyRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<ShopBuyPackResponse>
    {
        [System.Serializable]
        public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// パック商品母ID
            /// </summary>
            [UnityEngine.SerializeField]
            private int id;
            
            /// <summary>
            /// The private id is serialized because of SerializeField, so the JSON key sent is id
            /// even though the constructor argument is the limit id.
            /// </summary>
            public ReqParam(int _limit_id)
            {
                id = _limit_id;
            }
        }

        public LimitBuyRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }
        // リクエスト先の URLを作って返す
        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/shops/buy_pack");
            }
        }
    }
}
