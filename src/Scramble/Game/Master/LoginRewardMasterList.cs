/*
 * Wraps the pool's login reward table. Search scans the stored entries in their current order and
 * returns the first LoginRewardMasterData whose IsMatch accepts the given option and value, or
 * null when none does. Sort with the "id" option reorders the entries by ascending or descending
 * id and writes that order back into the dictionary inherited from AbstractList. That order then
 * decides which entry a later Search finds first when several match. SearchAll always returns
 * null, so only single-entry lookups work here.
 */
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    public class LoginRewardMasterList : AbstractList
    {
        /// <summary>
        /// ログインボーナスマスターリストのコンストラクタ
        /// </summary>
        public LoginRewardMasterList() : base()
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
            LoginRewardMasterData ret = new LoginRewardMasterData();
            // GetData returns null on a miss, so callers must check the result before using it.
            ret = GetData(searchOption, searchObject);
            return ret;
        }


        /// <summary>
        /// 内部のデータを取得
        /// </summary>
        /// <param name="searchOption">検索対象</param>
        /// <param name="searchObject">検索オブジェクト</param>
        /// <returns>内部データ</returns>
        private LoginRewardMasterData GetData(string searchOption, object searchObject)
        {
            LoginRewardMasterData tmp = new LoginRewardMasterData();
            bool hit = false;
            // The loop scans a copied list rather than the dictionary itself. Every value is cast
            // to LoginRewardMasterData, so any other data type stored in this list throws
            // InvalidCastException.
            List<KeyValuePair<string, AbstractData>> sortDictionary = new List<KeyValuePair<string, AbstractData>>(dictionary);

            for (int i = 0; i < sortDictionary.Count; i++)
            {
                // AbstractDataをLoginRewardMasterDataにキャスト
                tmp = (LoginRewardMasterData)sortDictionary[i].Value;

                // 条件が一致したら
                if (tmp.IsMatch(searchOption, searchObject))
                {
                    // ヒット
                    hit = true;
                    // Stops at the first match, so when several entries match, the one earliest in
                    // the current order wins.
                    break;
                }
            }

            // ヒットしなければ
            if (hit == false)
            {
                // nullをセット
                tmp = null;
            }

            return tmp;
        }

        /// <summary>
        /// データの検索
        /// </summary>
        /// <param name="searchOption">検索対象</param>
        /// <param name="searchObject">検索オブジェクト</param>
        /// <returns>検索結果</returns>
        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            // This list offers no multi-result search; callers always get null.
            LoginRewardMasterData[] ret = null;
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
            List<KeyValuePair<string, AbstractData>> sortDictionary = new List<KeyValuePair<string, AbstractData>>(dictionary);

            // Only "id" reorders. Any other option, including null, leaves the copied list in its
            // existing order, but the dictionary is still cleared and refilled below.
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
            // Writes the sorted order back by clearing the dictionary and re-adding each pair in
            // list order. The keys come from the same dictionary, so Add never meets a duplicate.
            dictionary.Clear();
            foreach (KeyValuePair<string, AbstractData> pair in sortDictionary)
            {
                dictionary.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Idの降順で並び替えるときの比較
        /// </summary>
        /// <param name="arg1">１つ目データ</param>
        /// <param name="arg2">２つ目データ</param>
        /// <returns></returns>
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Subtracting arg1's id from arg2's puts larger ids first: with arg1 id 3 and arg2 id
            // 7 the result is 7 - 3 = 4, so the entry with id 7 sorts ahead of the one with id 3.
            return ((LoginRewardMasterData)arg2.Value).id - ((LoginRewardMasterData)arg1.Value).id;
        }

        /// <summary>
        /// Idの昇順で並び替えるときの比較
        /// </summary>
        /// <param name="arg1">１つ目データー</param>
        /// <param name="arg2">２つ目データー</param>
        /// <returns></returns>
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // With arg1 id 3 and arg2 id 7 the result is 3 - 7 = -4, so id 3 sorts first and the
            // list ends up in ascending id order.
            return ((LoginRewardMasterData)arg1.Value).id - ((LoginRewardMasterData)arg2.Value).id;
        }
    }
}
