/*
 * Holds one row of card donation settings and finds the row for a given card rank. Each row
 * carries a daily donation limit and, for rarities 1 to 4, the amount requested, the amount that
 * can be donated, the gold earned and the drop settings. GetCardDonationMasterData reads the
 * shared ServerDataPool list of these rows and returns the row whose rank equals the argument.
 * IsMatch lets generic list searches test a row by "id" or by "rank".
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class CardDonationMasterData: AbstractData
    {
        [SerializeField]
        public int id;                                              // 仕様ID
        [SerializeField]
        public int rank;                                            // カードランク
        /// <summary>
        /// The same five fields repeat with the suffixes 1 to 4. No array or lookup groups them, so
        /// code that needs one rarity's values must name the matching field.
        /// </summary>
        [SerializeField]
        public int rarity_1_request_amount;                         // ランク1必要数
        [SerializeField]
        public int rarity_1_donation_amount;                        // ランク1寄付数最大値
        [SerializeField]
        public int rarity_1_golds;                                  // ランク1所得できるゴールド数
        [SerializeField]
        public int rarity_1_drop_rate;                              // ランク1ドロップ確率(1％~100%)
        [SerializeField]
        public int rarity_1_drop_amount_max;                        // ランク1寄付数最大ドロップ数
        [SerializeField]
        public int rarity_2_request_amount;                         // ランク２必要数
        [SerializeField]
        public int rarity_2_donation_amount;                        // ランク2寄付数最大値
        [SerializeField]
        public int rarity_2_golds;                                  // ランク2所得できるゴールド数
        [SerializeField]
        public int rarity_2_drop_rate;                              // ランク2ドロップ確率(1％~100%)
        [SerializeField]
        public int rarity_2_drop_amount_max;                        // ランク2寄付数最大ドロップ数
        [SerializeField]
        public int rarity_3_request_amount;                         // ランク3必要数
        [SerializeField]
        public int rarity_3_donation_amount;                        // ランク3寄付数最大値
        [SerializeField]
        public int rarity_3_golds;                                  // ランク3所得できるゴールド数
        [SerializeField]
        public int rarity_3_drop_rate;                              // ランク3ドロップ確率(1％~100%)
        [SerializeField]
        public int rarity_3_drop_amount_max;                        // ランク3寄付数最大ドロップ数
        [SerializeField]
        public int rarity_4_request_amount;                         // ランク4必要数
        [SerializeField]
        public int rarity_4_donation_amount;                        // ランク4寄付数最大値
        [SerializeField]
        public int rarity_4_golds;                                  // ランク4所得できるゴールド数
        [SerializeField]
        public int rarity_4_drop_rate;                              // ランク4ドロップ確率(1％~100%)
        [SerializeField]
        public int rarity_4_drop_amount_max;                        // ランク4寄付数最大ドロップ数
        [SerializeField]
        public int donation_daily_max_count;                        // 寄付できる回数。設定値+1回

        /// <summary>
        /// The id is exposed as its decimal string, so id 42 gives "42". The "id" case of IsMatch
        /// compares against this string.
        /// </summary>
        public override string 		PrimaryKey	{ get { return id.ToString(); } }

        /// <summary>
        /// The "id" option needs a string argument and "rank" needs a boxed int. The casts throw
        /// InvalidCastException on any other type, and any other option name yields false.
        /// </summary>
        public override bool IsMatch( string searchObject , object obj )
        {
            bool ret = false;
            switch( searchObject )
            {
            case "id":   ret = (string) obj == PrimaryKey;  break;
            case "rank": ret = (int)obj == rank ? true : false; break;
            }
            return ret;
        }

        public static CardDonationMasterData GetCardDonationMasterData(int pRank) {

            // The pool entry is cast with as, so the lookup works only when the entry for this
            // data type is a MultiDataList.
            MultiDataList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardDonationMasterData) as MultiDataList;
            CardDonationMasterData data = list.GetData<CardDonationMasterData>(
            (AbstractData obj) => {
                var m = obj as CardDonationMasterData;
                return m.rank == pRank;
            });

            return data;

        }
    };

}
