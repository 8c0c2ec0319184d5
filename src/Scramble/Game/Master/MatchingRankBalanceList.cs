/*
 * Searches the pool's matching rank balance rows. Search finds one row by "id" or "difference";
 * each takes an int and scans the inherited dictionary for the first row IsMatch accepts.
 * SearchAll collects every row with a matching table_id into an array. Unknown options give null
 * from both methods. Sort leaves the order untouched, so results follow the order in which the
 * dictionary enumerates its entries.
 */
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    public class MatchingRankBalanceList : AbstractList
    {
        /// <summary>
        /// マッチングランク報酬テーブルマスターリストのコンストラクタ
        /// </summary>
        public MatchingRankBalanceList() : base()
        {

        }

        /// <summary>
        /// データのセット
        /// </summary>
        /// <param name="datas">データ</param>
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        /// <summary>
        /// データの検索
        /// </summary>
        /// <param name="searchOption">検索対象</param>
        /// <param name="searchObject">検索オブジェクト</param>
        /// <returns>検索結果</returns>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            MatchingRankBalanceData ret = new MatchingRankBalanceData();
            switch (searchOption)
            {
                case "id":
                    {
                        // searchObject must be a boxed int. The helper turns it into text because
                        // the row's "id" match compares strings.
                        ret = GetMatchinRankBalanceDataAtId((int)searchObject);
                    }
                    break;
                // Returns only the first row with that difference. When several tables share a
                // difference, the earliest row in enumeration order wins, whatever its table_id.
                case "difference":
                {
                    ret = GetMatchingRankBalanceDataAtdifference((int) searchObject);
                }
                    break;
                default:
                    ret = null;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// データの検索
        /// </summary>
        /// <param name="searchOption">検索対象</param>
        /// <param name="searchObject">検索オブジェクト</param>
        /// <returns>検索結果</returns>
        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            MatchingRankBalanceData[] ret = null;

            switch (searchOption)
            {
                case "table_id":
                {
                    // searchObject is passed through unchanged, so it must be a boxed int for the
                    // row's table_id comparison.
                    ret = GetMatchingRankBalanceDataTableAtTableId(searchObject);
                }
                    break;
                default:
                    ret = null;
                    break;
            }

            return ret;
        }


        /// <summary>
        /// データの並び替え
        /// </summary>
        /// <param name="sortType">並び替え方法</param>
        /// <param name="sortOption">並び替えキー</param>
        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
        }

        /// <summary>
        /// マッチングランク内容のデータ取得
        /// </summary>
        /// <param name="difference">difference</param>
        /// <returns>マッチングランク報酬データテーブル</returns>
        private MatchingRankBalanceData GetMatchingRankBalanceDataAtdifference(int difference)
        {
            MatchingRankBalanceData ret = new MatchingRankBalanceData();
            foreach (KeyValuePair<string, AbstractData> idOne in this.dictionary)
            {
                ret = (MatchingRankBalanceData)idOne.Value;
                // The difference is boxed back to object for IsMatch, which unboxes it as an int.
                if (ret.IsMatch("difference", difference))
                {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// マッチングランク内容のデータ取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>マッチングランク報酬データテーブル</returns>
        private MatchingRankBalanceData GetMatchinRankBalanceDataAtId(int id)
        {
            MatchingRankBalanceData ret = new MatchingRankBalanceData();
            foreach (KeyValuePair<string, AbstractData> idOne in this.dictionary)
            {
                ret = (MatchingRankBalanceData)idOne.Value;
                // Converts the id to text first; passing the int directly would throw in IsMatch's
                // string cast.
                if (ret.IsMatch("id", id.ToString()))
                {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// マッチングランク内容のリストの取得
        /// </summary>
        /// <param name="tableId">テーブルID</param>
        /// <returns>マッチングランク報酬データテーブルリスト</returns>
        private MatchingRankBalanceData[] GetMatchingRankBalanceDataTableAtTableId(object tableId)
        {
            // Starts empty, so a table id with no rows yields a zero-length array rather than
            // null.
            MatchingRankBalanceData[] ret = new MatchingRankBalanceData[0];
            int index = 0;
            foreach (KeyValuePair<string, AbstractData> tableOne in this.dictionary)
            {
                if (((MatchingRankBalanceData)tableOne.Value).IsMatch("table_id", tableId))
                {
                    // Grows the array by one slot per hit: the first hit resizes it from 0 to 1,
                    // the second from 1 to 2. So the final length equals the number of matches.
                    if (ret.Length <= (index + 1))
                    {
                        System.Array.Resize(ref ret, (index + 1));
                    }

                    ret[index] = (MatchingRankBalanceData)tableOne.Value;
                    index++;
                }
            }

            return ret;
        }
    }
}
