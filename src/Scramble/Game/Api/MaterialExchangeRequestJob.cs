/*
 * Sends a material exchange to the server as a JSON POST, either for a single card and quantity or
 * as a batch built from a card-to-quantity map. The response carries the user's full material list
 * and ether balance, and both replace the client copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    public class MaterialExchangeRequestJob : AbstractApiRequestJob<MaterialExchangeResponese>
    {
        /// <summary>
        /// Single exchange: one card id and the quantity to put in.
        /// </summary>
        public MaterialExchangeRequestJob(ReqParam param)
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {

        }
        /// <summary>
        /// Batch exchange sent to the same endpoint; only the body shape differs.
        /// </summary>
        public MaterialExchangeRequestJob(ReqParamBulk param)
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {

        }

        /// <summary>
        /// Rebuilt through ServerURL.CreateApiURL on every access, so it follows the current server
        /// base.
        /// </summary>
        static string URL { get { return ServerURL.CreateApiURL("api/user_materials/exchange_material"); } }

        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            [SerializeField] int card_id;
            [SerializeField] int input_quantity;

            public ReqParam(int _card_id, int _quantity)
            {
                this.card_id = _card_id;
                this.input_quantity = _quantity;
            }
        }

        [System.Serializable]
        public class ReqParamBulk : AbstractHttpJsonRequestParam
        {
            [SerializeField] ExchangeData[] exchanges;

            /// <summary>
            /// Each dictionary entry becomes one ExchangeData, with the key as card_id and the
            /// value as quantity. For example, {101: 3, 205: 1} sends two entries. The keys cannot
            /// repeat, and a null map makes Select throw.
            /// </summary>
            public ReqParamBulk(Dictionary<int, int> exchangeData)
            {
                this.exchanges = exchangeData.Select(s => new ExchangeData(s.Key, s.Value)).ToArray();
            }

            [System.Serializable]
            class ExchangeData
            {
                [SerializeField] int card_id;
                [SerializeField] int quantity;

                public ExchangeData(int cardId, int quantity)
                {
                    this.card_id = cardId;
                    this.quantity = quantity;
                }
            }
        }
    }

    [System.Serializable]
    public class MaterialExchangeResponese : AbstractApiResponse
    {

        [SerializeField] int ether;
        [SerializeField] UserMaterialData[] user_materials;

        /// <summary>
        /// Clears the pooled material list before adding, so the pool holds only the returned list,
        /// and ether is overwritten rather than adjusted.
        /// </summary>
        public override void Execute()
        {
            base.Execute();
            //user_materialsを上書き
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserMaterialData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserMaterialData, user_materials);

            //ユーザーデータを上書き
            UserData.GetData().ether = this.ether;
        }
    }
}
