/*
 * Searches and orders the pool's premium login bonus step entries. Search walks the inherited
 * dictionary and returns the first entry whose IsMatch accepts the option and value, or null.
 * Because the entry type matches only "id" with a boxed int, Search("id", 3) is the working form.
 * Sort by "id" rewrites the dictionary in ascending or descending id order, which decides which
 * entry a scan meets first. SearchAll always returns null.
 */
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    public class PremiumLoginBonusesDetailsMasterList : AbstractList
    {
        /// <summary>
        /// プレミアムログインボーナスマスターリストのコンストラクタ
        /// </summary>
        public PremiumLoginBonusesDetailsMasterList() : base()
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
            PremiumLoginBonusesDetailsMasterData ret = new PremiumLoginBonusesDetailsMasterData();
            // Returns null on a miss, so callers must check the result before using it.
            ret = GetData(searchOption, searchObject);
            return ret;
        }


        /// <summary>
        /// 内部のデータを取得
        /// </summary>
        /// <param name="searchOption">検索対象</param>
        /// <param name="searchObject">検索オブジェクト</param>
        /// <returns>内部データ</returns>
        private PremiumLoginBonusesDetailsMasterData GetData(string searchOption, object searchObject)
        {
            PremiumLoginBonusesDetailsMasterData tmp = new PremiumLoginBonusesDetailsMasterData();
            bool hit = false;

            // Iterates the dictionary directly. Each value is cast to
            // PremiumLoginBonusesDetailsMasterData, so a value of another type throws
            // InvalidCastException.
            foreach (KeyValuePair<string, AbstractData> idOne in this.dictionary)
            {
                // AbstractDataをPremiumLoginBonusesDetailsMasterDataにキャスト
                tmp = (PremiumLoginBonusesDetailsMasterData)idOne.Value;

                // 条件が一致したら
                if (tmp.IsMatch(searchOption, searchObject))
                {
                    // ヒット
                    hit = true;
                    // Stops at the first match; the entry held in tmp at this point is the one
                    // returned.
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
            // This list offers no multi-result search; the result is always null.
            PremiumLoginBonusesDetailsMasterData[] ret = null;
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

            // Only "id" reorders; other options leave the order unchanged before the rebuild.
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

            // 並び替え結果をディクショナリーに反映
            dictionary.Clear();
            // Re-adds the pairs in sorted order. The keys come from the same dictionary, so none
            // collide.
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
            // Sorts descending: arg1 id 2 and arg2 id 9 give 9 - 2 = 7, so id 9 comes before id 2.
            return ((PremiumLoginBonusesDetailsMasterData)arg2.Value).id - ((PremiumLoginBonusesDetailsMasterData)arg1.Value).id;
        }

        /// <summary>
        /// Idの昇順で並び替えるときの比較
        /// </summary>
        /// <param name="arg1">１つ目データ</param>
        /// <param name="arg2">２つ目データ</param>
        /// <returns></returns>
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Sorts ascending: arg1 id 2 and arg2 id 9 give 2 - 9 = -7, so id 2 comes first.
            return ((PremiumLoginBonusesDetailsMasterData)arg1.Value).id - ((PremiumLoginBonusesDetailsMasterData)arg2.Value).id;
        }
    }
}
