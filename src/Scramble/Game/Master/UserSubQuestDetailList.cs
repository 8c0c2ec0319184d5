/*
 * Stores the user's sub-quest detail records in the inherited dictionary and serves lookups by
 * key, id and event_quest_id, plus reordering by id. Search returns the first record IsMatch
 * accepts in enumeration order, and SearchAll returns an array of every accepted record. Unknown
 * options make both return null. Sort always rebuilds dictionary from a copied list, so the order
 * the scans see is the one left by the last Sort call.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    /// <summary>
    /// ユーザのサブクエスト詳細情報リスト
    /// </summary>
    public class UserSubQuestDetailList : AbstractList
    {
        public UserSubQuestDetailList()
        {
        }

        /// <summary>
        /// データをセットする
        /// </summary>
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        /// <summary>
        /// 検索する
        /// </summary>
        /// <param name='searchOption'>
        /// 検索オプション
        /// </param>
        /// <param name='searchObject'>
        /// 検索対象
        /// </param>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            UserSubQuestDetailData data = new UserSubQuestDetailData();

            switch (searchOption) {
                // "key" needs a boxed int, which is turned into its decimal string for a direct
                // dictionary lookup, so 5 becomes "5". Any other type throws InvalidCastException
                // at the cast.
                case "key": data = GetDataAtKey((int)searchObject); break;
                // UserSubQuestDetailData.IsMatch compares "id" as a string against PrimaryKey, so
                // an id search must pass text, not an int.
                case "id": data = GetData(searchOption, searchObject); break;
                case "event_quest_id": data = GetData(searchOption, searchObject); break;
                default: data = null; break;
            }

            return data;
        }

        /// <summary>
        /// 検索する
        /// </summary>
        /// <param name='searchOption'>
        /// 検索オプション
        /// </param>
        /// <param name='searchObject'>
        /// 検索対象
        /// </param>
        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            UserSubQuestDetailData[] datas;

            // There is no "key" option here, so such a request lands in the default and yields
            // null.
            switch (searchOption) {
                case "id":              datas = GetDatas(searchOption, searchObject); break;
                case "event_quest_id":  datas = GetDatas(searchOption, searchObject); break;
                default:                datas = null; break;
            }

            return datas;
        }

        /// <summary>
        /// ソートする
        /// </summary>
        /// <param name='sortType'>
        /// ソートタイプ
        /// </param>
        /// <param name='sortOption'>
        /// ソートオプション
        /// </param>
        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            // ソート用リスト作成
            List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);

            // Only "id" changes the order. With any other option the copied list keeps the
            // original order, and the refill below reproduces it.
            switch (sortOption) {
                case "id":
                    if (sortType == ServerDataPool.eSortType.DescendingOrder) {
                        sortList.Sort(IdDescCompare);
                    } else {
                        sortList.Sort(IdAsceCompare);
                    }
                    break;
                default:
                    break;
            }
            // The rebuild runs for every option: it clears dictionary and re-adds each pair in
            // list order, so later scans follow the sorted sequence.
            dictionary.Clear();
            foreach (KeyValuePair<string, AbstractData> sorted in sortList) {
                dictionary.Add(sorted.Key, sorted.Value);
            }
            return;
        }

        /// <summary>
        /// キーを指定してデータを取得する
        /// </summary>
        /// <param name='key'>
        /// キー
        /// </param>
        private UserSubQuestDetailData GetDataAtKey(int key)
        {
            return (UserSubQuestDetailData)dictionary[key.ToString()];
        }

        /// <summary>
        /// 指定したデータを取得する
        /// </summary>
        /// <param name='searchOption'>
        /// 検索オプション
        /// </param>
        /// <param name='searchObject'>
        /// 検索対象
        /// </param>
        private UserSubQuestDetailData GetData(string searchOption, object searchObject)
        {
            UserSubQuestDetailData data = new UserSubQuestDetailData();
            bool matchFlag = false;
            foreach (KeyValuePair<string, AbstractData> d in dictionary) {
                // data holds the last record examined, not necessarily a match, so the flag is
                // what tells a hit from a finished loop. Without it, a failed scan would return
                // the final record.
                data = (UserSubQuestDetailData)d.Value;
                if (data.IsMatch(searchOption, searchObject)) {
                    matchFlag = true;
                    break;
                }
            }
            if (!matchFlag) {
                data = null;
            }
            return data;
        }

        /// <summary>
        /// 指定したデータを取得する
        /// </summary>
        /// <param name='searchOption'>
        /// 検索オプション
        /// </param>
        /// <param name='searchObject'>
        /// 検索対象
        /// </param>
        private UserSubQuestDetailData[] GetDatas(string searchOption, object searchObject)
        {
            // Starts empty, so no match returns a zero-length array rather than null.
            UserSubQuestDetailData[] datas = new UserSubQuestDetailData[0];
            int no = 0;

            foreach (var d in dictionary) {
                if (((UserSubQuestDetailData)d.Value).IsMatch(searchOption, searchObject)) {
                    if (datas.Length <= (no + 1)) {
                        // The array grows one slot per match. After the scan, its length equals
                        // the number of matches.
                        Array.Resize(ref datas, (no + 1));
                    }
                    datas[no] = (UserSubQuestDetailData)d.Value;
                    no++;
                }
            }

            return datas;
        }

        // IDの降順の比較
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // With ids 7 and 3, 3 - 7 = -4 places 7 ahead, giving descending order.
            return ((UserSubQuestDetailData)arg2.Value).id - ((UserSubQuestDetailData)arg1.Value).id;
        }

        // IDの昇順の比較
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // With ids 3 and 7, 3 - 7 = -4 places 3 ahead, giving ascending order.
            return ((UserSubQuestDetailData)arg1.Value).id - ((UserSubQuestDetailData)arg2.Value).id;
        }
    }
}
