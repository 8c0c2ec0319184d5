/*
 * Describes one row of the material exchange table: an id, a rarity, the input count needed and
 * the output count given. GetRarityConvertRate reads the whole table from the pool and answers by
 * rarity.
 */
namespace Scramble.Game.Master
{
    using System;
    using UnityEngine;
    using Scramble.Lib.Api;
    using System.Linq;

    [Serializable]
    public class ExchangeMaterialTablesMasterData : AbstractData
    {
        /// <summary>
        /// 原初の海ID
        /// </summary>
        [SerializeField]
        public int id;
        /// <summary>
        /// レアリティ
        /// </summary>
        [SerializeField]
        public int rarity;
        /// <summary>
        /// 交換元必要数
        /// </summary>
        [SerializeField]
        public int input_quantity;
        /// <summary>
        /// 交換後枚数
        /// </summary>
        [SerializeField]
        public int output_quantity;

        public override string PrimaryKey
        {
            get
            {
                return this.id.ToString();
            }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            bool ret = false;
            switch (searchObject)
            {
                case "id":
                    ret = ((int)obj == this.id) ? true : false;
                    break;

                default:
                    break;
            }
            return ret;
        }


        /// <summary>
        /// レアリティを指定した際の交換率
        /// </summary>
        /// <param name="rarity"></param>
        /// <returns></returns>
        public static int GetRarityConvertRate(int rarity)
        {
            //交換テーブル取得
            var datas_convert = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ExchangeMaterialTablesMasterData).GetDataAll<ExchangeMaterialTablesMasterData>();

            // Returns only the output_quantity of the first row with the requested rarity, not a
            // ratio with input_quantity. A row for that rarity must exist, because the field is
            // read straight off the FirstOrDefault result.
            var quantity_after = datas_convert.FirstOrDefault(item => item.rarity == rarity).output_quantity;

            return quantity_after;
        }
    }
}
