/*
 * Searches and orders the pool's matching rank tiers held in the dictionary inherited from
 * AbstractList. Search takes an int and finds one tier, either by direct dictionary key ("key") or
 * by scanning for the first IsMatch hit on "id". SearchAll gathers every tier matching "id" or
 * "table_id" into an array. Sort with "id" reorders the dictionary by ascending or descending id,
 * which sets the order the scans and SearchAll results follow. Unknown options give null.
 */
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    public class MatchingRankMasterList : AbstractList
    {
        /// <summary>
        /// マッチングランクマスターリストのコンストラクタ
        /// </summary>
        public MatchingRankMasterList() : base()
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
            MatchingRankMasterData ret = new MatchingRankMasterData();
            switch (searchOption){
                case "key":
                {
                    // Indexes the dictionary by the int's decimal text instead of scanning. It
                    // finds an entry only when that entry's dictionary key equals the text, and
                    // IsMatch is not consulted.
                    ret = GetMatchingRankMasterDataAtKey((int)searchObject);
                }
                break;
                case "id":{
                    // Here searchObject is an int and is converted to text inside the helper,
                    // whereas SearchAll's "id" expects the text itself.
                    ret = GetMatchingRankMasterDataAtId((int)searchObject);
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
            MatchingRankMasterData[] ret = null;

            switch (searchOption)
            {
                case "id":{
                    // searchObject goes straight to IsMatch, so it must already be a string such
                    // as "5"; an int throws InvalidCastException.
                    ret = GetMatchingRankMasterDatasAtId(searchObject);
                }
                break;
                case "table_id":{
                    // Needs a boxed int to satisfy the row's table_id comparison.
                    ret = GetMatchingRankMasterDataAtTableId(searchObject);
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
            // 現在のディクショナリー取得
            List<KeyValuePair<string, AbstractData>> sortDictionary = new List<KeyValuePair<string, AbstractData>>(this.dictionary);

            // Only "id" changes the order. Any other option leaves it as it was, though the
            // dictionary is still rebuilt.
            switch (sortOption)
            {
            case "id":
                if (sortType == ServerDataPool.eSortType.DescendingOrder)
                {
                    sortDictionary.Sort(IdDescCompare);
                }
                else
                {
                    sortDictionary.Sort(IdAsceCompare);
                }
                break;
            default:
                break;
            }

            // 並び替えた順序でディクショナリーを再構築
            this.dictionary.Clear();
            foreach (KeyValuePair<string, AbstractData> sortOne in sortDictionary)
            {
                // Keys come from the same dictionary, so re-adding them cannot collide.
                this.dictionary.Add(sortOne.Key, sortOne.Value);
            }
        }

        /// <summary>
        /// マッチングランクのデータ取得
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>マッチングランクマスターデータ</returns>
        private MatchingRankMasterData GetMatchingRankMasterDataAtKey(int key)
        {
            return (MatchingRankMasterData)this.dictionary[key.ToString()];
        }

        /// <summary>
        /// マッチングランクのデータ取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>マッチングランクマスターデータ</returns>
        private MatchingRankMasterData GetMatchingRankMasterDataAtId(int id)
        {
            MatchingRankMasterData ret = new MatchingRankMasterData();
            foreach (KeyValuePair<string, AbstractData> idOne in this.dictionary)
            {
                ret = (MatchingRankMasterData)idOne.Value;
                // Returns the first tier whose id text matches, or null after a full scan without
                // a hit.
                if (ret.IsMatch("id", id.ToString()))
                {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// マッチングランクのリストの取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>マッチングランクマスターデータリスト</returns>
        private MatchingRankMasterData[] GetMatchingRankMasterDatasAtId(object id)
        {
            MatchingRankMasterData[] ret = new MatchingRankMasterData[0];
            int index = 0;
            foreach (KeyValuePair<string, AbstractData> idOne in this.dictionary)
            {
                if (((MatchingRankMasterData)idOne.Value).IsMatch("id", id))
                {
                    // Grows the array by one slot per hit, from 0 to 1 on the first hit and from 1
                    // to 2 on the second. So the length equals the match count, and no matches
                    // give an empty array.
                    if (ret.Length <= (index + 1))
                    {
                        System.Array.Resize(ref ret, (index + 1));
                    }

                    ret[index] = (MatchingRankMasterData)idOne.Value;
                    index++;
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses the same collection pattern as the id variant, filtering on table_id instead. The
        /// result keeps the dictionary's current order, so after a Sort by id the tiers come back
        /// in id order.
        /// </summary>
        private MatchingRankMasterData[] GetMatchingRankMasterDataAtTableId(object tableId)
        {
            MatchingRankMasterData[] ret = new MatchingRankMasterData[0];
            int index = 0;
            foreach (KeyValuePair<string, AbstractData> tableOne in this.dictionary)
            {
                if (((MatchingRankMasterData)tableOne.Value).IsMatch("table_id", tableId))
                {
                    if (ret.Length <= (index + 1))
                    {
                        System.Array.Resize(ref ret, (index + 1));
                    }

                    ret[index] = (MatchingRankMasterData)tableOne.Value;
                    index++;
                }
            }

            return ret;
        }

        /// <summary>
        /// Idの降順で並び替えるときの比較
        /// </summary>
        /// <param name="arg1">１つ目データ</param>
        /// <param name="arg2">２つ目データ</param>
        /// <returns></returns>
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Puts larger ids first: arg1 id 1 and arg2 id 4 give 4 - 1 = 3, placing id 4 before
            // id 1.
            return ((MatchingRankMasterData)arg2.Value).id - ((MatchingRankMasterData)arg1.Value).id;
        }

        /// <summary>
        /// Idの昇順で並び替えるときの比較
        /// </summary>
        /// <param name="arg1">１つ目データ</param>
        /// <param name="arg2">２つ目データ</param>
        /// <returns></returns>
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Sorts ascending: arg1 id 1 and arg2 id 4 give 1 - 4 = -3, placing id 1 first.
            return ((MatchingRankMasterData)arg1.Value).id - ((MatchingRankMasterData)arg2.Value).id;
        }
    }
}
