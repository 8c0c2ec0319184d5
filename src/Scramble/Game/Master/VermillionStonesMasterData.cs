using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    /// <summary>
    /// 朱石数マスターデータ
    /// </summary>
    [Serializable]
    public class VermillionStonesMasterData : AbstractData
    {
        /// <summary>
        /// ID
        /// </summary>
        [SerializeField]
        public int id;

        /// <summary>
        /// プラットフォーム
        /// 0:iOS
        /// 1:Google Play
        /// </summary>
        [SerializeField]
        public int platform;

        /// <summary>
        /// 商品ID
        /// </summary>
        [SerializeField]
        public string product_id;

        /// <summary>
        /// 表示するかどうか
        /// 0:表示なし
        /// 1:表示あり
        /// </summary>
        [SerializeField]
        public int is_disp;

        /// <summary>
        /// 対象の商店タイプ
        /// 0:共通
        /// 依頼所:
        ///   1:通常
        ///   2:プレミアム
        /// </summary>
        [SerializeField]
        public int shop_type;

        /// <summary>
        /// 対象の商店ID
        /// ガチャ: 0
        /// プレミアムガチャ: 1
        /// ドラゴンガチャ: 2
        /// マーシナリーガチャ: 3
        /// シークレットショップ: 4
        /// </summary>
        [SerializeField]
        public int shop_id;

        /// <summary>
        /// 説明
        /// </summary>
        [SerializeField]
        public string description;

        /// <summary>
        /// 売値
        /// </summary>
        [SerializeField]
        public int yen;

        /// <summary>
        /// 朱石数
        /// </summary>
        [SerializeField]
        public int quanitiy;

        /// <summary>
        /// 無料の朱石数
        /// </summary>
        [SerializeField]
        public int free_quanitiy;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VermillionStonesMasterData() : base()
        {
        }

        public override string PrimaryKey
        {
            // Products are keyed by store product id rather than by `id`, so each product id is
            // expected to be unique in the list.
            get { return (this.product_id).ToString(); }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            switch (searchObject) {
                case "id":
                    // Every field except "product_id" expects a boxed int. Passing the wrong type
                    // throws `InvalidCastException`.
                    return ((int)obj == this.id);
                case "shop_type":
                    return ((int)obj == this.shop_type);
                case "shop_id":
                    return ((int)obj == this.shop_id);
                case "product_id":
                    // Compared with string equality, so the match is exact and case-sensitive.
                    return ((string)obj == this.product_id);
                default:
                    return false;
            }
        }
    }
}
