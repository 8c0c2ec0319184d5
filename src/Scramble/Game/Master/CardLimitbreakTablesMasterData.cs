/*
 * Holds limit-break table rows and answers questions against them. Each row gives the exp that a
 * card of one rarity needs to reach a break count. GetNextExp and GetLimitBreakCount pull every
 * row from ServerDataPool, keep the ones of the given rarity, and walk them in array order against
 * a card's exp. CardLimitbreakTablesMasterDataList searches its dictionary through IsMatch to find
 * the row for a card's next break count or the highest break count of its rarity.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System;
using System.Linq;

namespace Scramble.Game.Master
{
    [Serializable]
    public class CardLimitbreakTablesMasterData: AbstractData
    {
        [SerializeField]
        public int id;          // id
        [SerializeField]
        public int rarity;      // レアリティ
        [SerializeField]
        public int break_count; // 限界突破回数
        [SerializeField]
        public int need_exp;    // 必要経験値

        public override string PrimaryKey
        {
            get { return id.ToString(); }
        }

        /// <summary>
        /// The "id" option compares a string with PrimaryKey, while "break_count" and "rarity"
        /// unbox obj as int. Other argument types throw on the cast, and unknown options give
        /// false.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            bool result = false;

            switch (searchObject)
            {
                case "id":
                    result = ((string)obj == this.PrimaryKey) ? true : false;
                    break;
                case "break_count":
                    result = ((int)obj == this.break_count) ? true : false;
                    break;
                case "rarity":
                    result = ((int)obj == this.rarity) ? true : false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 限界突破テーブルから、必要なExpの差分を求める
        /// </summary>
        public static int GetNextExp(int exp, Scramble.Game.Master.CardMasterData.eRarity rarity) {
            ServerDataPool Pool = ServerDataPool.Instance;

            CardLimitbreakTablesMasterData[] tables = Pool.GetList(ServerDataPool.eDataType.CardLimitbreakTablesMasterData).GetDataAll<CardLimitbreakTablesMasterData>();
            CardLimitbreakTablesMasterData[] filteredTables = tables.Where(item => item.rarity == (int)rarity).ToArray();
            int needExp = 0;
            // The first row in array order whose need_exp exceeds exp wins, and its need_exp
            // itself is returned rather than a difference. With thresholds 100, 300 and 600, exp
            // 250 gives 300 and exp 600 gives 0. The result is the next threshold only when rows
            // come in rising need_exp order.
            foreach (var item in filteredTables) {
                if (exp < item.need_exp) {
                    needExp = item.need_exp;
                    break;
                }
            }

            return needExp;
        }

        /// <summary>
        /// 限界突破テーブルから、限界突破レベルをとる
        /// </summary>
        public static int GetLimitBreakCount(int exp, Scramble.Game.Master.CardMasterData.eRarity rarity) {
            ServerDataPool Pool = ServerDataPool.Instance;

            CardLimitbreakTablesMasterData[] tables = Pool.GetList(ServerDataPool.eDataType.CardLimitbreakTablesMasterData).GetDataAll<CardLimitbreakTablesMasterData>();
            CardLimitbreakTablesMasterData[] filteredTables = tables.Where(item => item.rarity == (int)rarity).ToArray();
            int limitBreakCount = 0;
            // The loop has no break, so the last qualifying row in array order sets the count.
            // With thresholds 100, 300 and 600 for counts 1, 2 and 3, exp 350 gives 2 and exp 50
            // gives 0.
            foreach (var item in filteredTables) {
                if (item.need_exp <= exp) {
                    limitBreakCount = item.break_count;
                }
            }

            return limitBreakCount;
        }
    };

    public class CardLimitbreakTablesMasterDataList : AbstractList
    {
        public CardLimitbreakTablesMasterDataList()
        {
        }
        public override AbstractData Search(string primaryKey)
        {
            return base.Search(primaryKey);
        }

        public override AbstractData Search(string searchOption, object searchObject)
        {
            // Returns null when no row matches.
            AbstractData foundData = dictionary.Values.FirstOrDefault(item => item.IsMatch(searchOption, searchObject));
            return foundData;
        }

        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            // No match, including an unknown option, gives an empty array rather than null.
            AbstractData[] result = dictionary.Values.Where(item => item.IsMatch(searchOption, searchObject)).ToArray();
            return result;
        }

        /// <summary>
        /// Sorting does nothing, so searches see rows in the dictionary's own enumeration order.
        /// </summary>
        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
        }

        /// <summary>
        /// カードの限界突破テーブルから、次のテーブルを取得
        /// </summary>
        public CardLimitbreakTablesMasterData GetNextLimitbreakTable(UserCardData userCardData) {
            // IsMatch unboxes both values as int. When no row has the next break count for this
            // rarity, null is returned.
            return dictionary.Values.FirstOrDefault(
                item =>
                    item.IsMatch("break_count", userCardData.limit_break + 1) &&
                    item.IsMatch("rarity", userCardData.rarity)
            ) as CardLimitbreakTablesMasterData;
        }

        public int GetMaxLimitbreak(UserCardData userCardData) {
            CardLimitbreakTablesMasterData[] datas = dictionary.Values.Where(item => item.IsMatch("rarity", userCardData.rarity)).Cast<CardLimitbreakTablesMasterData>().ToArray();
            // If no row has the card's rarity, Max throws InvalidOperationException on the empty
            // array.
            return datas.Max(item => item.break_count);
        }

    }
}
