/*
 * Stores flavor text records keyed by id and provides the list type the pool uses to find and
 * order them. FlavorTextMasterData turns literal backslash-n sequences in the text into line
 * breaks and caches the result. FlavorTextMasterList answers the "key" search with a direct
 * dictionary lookup on the id's string form. The "id" searches walk every record and call IsMatch.
 * Sort rebuilds the dictionary from a sorted copy of its entries.
 */
namespace Scramble.Game.Master
{
    using System;
    using System.Collections.Generic;
    using Scramble.Lib.Api;
    using UnityEngine;

    [Serializable]
    public class FlavorTextMasterData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public string flavor_text;

        /// <summary>
        /// Cache for flavor_text_multiline; null means it has not been computed yet.
        /// </summary>
        private string m_flavor_text_multiline = null;

        public override string PrimaryKey { get { return id.ToString(); } }
        public string flavor_text_multiline
        {
            get
            {
                if (m_flavor_text_multiline == null)
                {
                    if (flavor_text == null)
                    {
                        // A null text returns an empty string without filling the cache, so this
                        // check repeats on every read until flavor_text is set.
                        return string.Empty;
                    }
                    // Turns the two-character sequence of a backslash followed by n into a real
                    // newline. For example, text stored as A\nB becomes A and B on separate lines.
                    m_flavor_text_multiline = flavor_text.Replace("\\n", "\n");
                }
                return m_flavor_text_multiline;
            }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            var ret = false;
            switch (searchObject)
            {
                case "id":
                    // The value is unboxed as an int, so the list's searches pass the id as an
                    // int.
                    ret = ((int)obj == id) ? true : false;
                    break;

                default:
                    break;
            }
            return ret;
        }
    }

    public class FlavorTextMasterList : AbstractList
    {
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        public override void Remove(string[] primaryKeys)
        {
            base.Remove(primaryKeys);
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="searchOption">検索項目名</param>
        /// <param name="searchObject">検索したいデータ</param>
        /// <returns>検索結果</returns>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            //返却用変数宣言
            FlavorTextMasterData ret = new FlavorTextMasterData();

            switch (searchOption)
            {
                //キーで検索
                case "key":
                    // Relies on the dictionary key being the record's PrimaryKey, which is the id
                    // as a string.
                    ret = GetFlavorTextDataAtKey((int)searchObject);
                    break;
                //IDで検索
                case "id":
                    // Scans every record and returns the first one whose IsMatch accepts the id.
                    ret = GetFlavorTextDataAtId((int)searchObject);
                    break;

                default:
                    ret = null;
                    break;
            }
            return ret;
        }

        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            FlavorTextMasterData[] ret;
            switch (searchOption)
            {
                //IDで検索
                case "id":
                    // Only "id" is supported; any other option returns null rather than an empty
                    // array.
                    ret = GetFlavorTextDatasAtId(searchObject);
                    break;

                default:
                    ret = null;
                    break;
            }
            return ret;
        }

        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            //ASC、DESCでうまく並び変えられるようにコンパレーターをラップしたリストを作る
            var list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);

            // Any option other than "id" leaves the copied list unsorted, but the dictionary is
            // still cleared and refilled.
            switch (sortOption)
            {
                //IDでソート
                case "id":
                    if (sortType == ServerDataPool.eSortType.DescendingOrder)
                    {
                        list.Sort(IdDescCompare);
                    }
                    else
                    {
                        list.Sort(IdAsceCompare);
                    }
                    break;

                default:
                    break;
            }

            //ソートされたリストで更新する
            this.dictionary.Clear();
            foreach (var item in list)
            {
                // Entries go back with their original keys, so lookups by key keep working after
                // sorting.
                this.dictionary.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// キーを指定して、アイテム情報を取得する
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>アイテム情報</returns>
        private FlavorTextMasterData GetFlavorTextDataAtKey(int key)
        {
            // Direct lookup by the key string, with no scan.
            return (FlavorTextMasterData)this.dictionary[key.ToString()];
        }

        /// <summary>
        /// IDを指定して、アイテム情報を取得する
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>アイテム情報</returns>
        private FlavorTextMasterData GetFlavorTextDataAtId(int id)
        {
            FlavorTextMasterData ret = null;
            foreach (var item in this.dictionary)
            {
                // If nothing matches, it gives null.
                var data = (FlavorTextMasterData)item.Value;
                if (data.IsMatch("id", id))
                {
                    ret = data;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// IDを指定して、アイテム情報一覧を取得する
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>アイテム情報一覧</returns>
        private FlavorTextMasterData[] GetFlavorTextDatasAtId(object id)
        {
            //返却用変数宣言
            FlavorTextMasterData[] ret = new FlavorTextMasterData[0];
            int idx = 0;
            // Grows the result by one element per match. Before the first match, length 0 and idx
            // 0 pass the check and the array is resized to 1. Before the second, length 1 and idx
            // 1 resize it to 2. The final length equals the match count, and no match gives an
            // empty array.
            foreach (var item in this.dictionary)
            {
                //検索
                if (((FlavorTextMasterData)item.Value).IsMatch("id", id))
                {
                    //結果配列の添字チェック
                    if (ret.Length <= idx + 1)
                    {
                        //データ数がまだ空きがあれば拡張
                        Array.Resize(ref ret, idx + 1);
                    }
                    //結果リストに格納
                    ret[idx] = (FlavorTextMasterData)item.Value;
                    idx++;
                }
            }
            return ret;
        }

        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Subtracting the ids gives a negative, zero or positive order value. arg2 minus arg1
            // puts higher ids first: ids 3 and 7 give 4, so 7 sorts before 3.
            return ((FlavorTextMasterData)arg2.Value).id - ((FlavorTextMasterData)arg1.Value).id;
        }

        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // arg1 minus arg2 gives ascending id order.
            return ((FlavorTextMasterData)arg1.Value).id - ((FlavorTextMasterData)arg2.Value).id;
        }
    }
}
