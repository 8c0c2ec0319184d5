/*
 * Buys a monthly pass by id with a JSON POST. The reply is handled as a ShopInformationResponse,
 * so shop data is refreshed through that type.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    [System.Serializable]
    public class PassBuyRequestJob : AbstractApiRequestJob<ShopInformationResponse>
    {

        public PassBuyRequestJob(ReqParam param)
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/shops/buy_monthly_pass"); } }

        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            [SerializeField] int id;

            /// <summary>
            /// The pass id is serialized under the key "id".
            /// </summary>
            public ReqParam(int _pass_id)
            {
                this.id = _pass_id;
            }
        }
    }
}
