/*
 * Holds card experience table rows and a list type that looks them up. Each row ties a table id
 * and a card level to an exp value. CardExpTableMasterList keeps its rows in the string-keyed
 * dictionary inherited from AbstractList and answers Search, SearchAll and Sort by scanning that
 * dictionary. The field names id, card_exp_table_id, level and exp are tested through each row's
 * IsMatch, while "key" reads the dictionary directly. Sort rewrites the dictionary, so the order
 * it leaves decides which row GetData reaches first.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    [Serializable]
    public class CardExpTableMasterData: AbstractData
    {
        [SerializeField]
        public int id;                                      // ID
        [SerializeField]
        public int card_exp_table_id;                       // カード経験値テーブルID
        [SerializeField]
        public int level;                                   // カードレベル
        [SerializeField]
        public int exp;                                     // 最大Exp

        public override string PrimaryKey { get { return id.ToString(); } }

        /// <summary>
        /// Every option unboxes obj as int, "id" included. The donation and limit-break rows
        /// compare "id" as a string instead. An unknown option returns false.
        /// </summary>
        public override bool IsMatch( string searchObject , object obj )
        {
            bool ret = false;
            switch( searchObject )
            {
            case "id":                  ret = (int)obj == this.id ? true : false; break;
            case "card_exp_table_id":   ret = (int)obj == this.card_exp_table_id ? true : false; break;
            case "level":               ret = (int)obj == this.level ? true : false; break;
            case "exp":                 ret = (int)obj == this.exp ? true : false; break;
            }
            return ret;
        }
    };

    /// <summary>
    /// 指定された仕様IDのカードの経験値テーブルあリスト
    /// </summary>
    public class CardExpTableMasterList : AbstractList
    {
        public CardExpTableMasterList()
        {}

        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        public override AbstractData Search(string searchOption, object searchObject)
        {
            CardExpTableMasterData data = new CardExpTableMasterData();

            // Only "key" and the four field names are recognised. Any other option returns null
            // rather than throwing.
            switch( searchOption )
            {
            case "key":                 data = this.GetDataAtKey((int)searchObject);                break;

            case "id":
            case "card_exp_table_id":
            case "level":
            case "exp":                 data = GetData(searchOption, searchObject);                 break;

            default:                    data = null;                                                break;
            }

            return data;
        }

        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            CardExpTableMasterData[] ret;
            switch( searchOption )
            {
            case "id":
            case "card_exp_table_id":
            case "level":
            // Matches come back as a CardExpTableMasterData array through array covariance. An
            // unknown option gives null rather than an empty array, so null and empty mean
            // different things to callers.
            case "exp":   ret = GetDatas(searchOption, searchObject); break;
            default:    ret = null; break;
            }

            return ret;
        }

        /// <summary>
        /// The list is sorted as a local copy, and the dictionary is rebuilt in that order.
        /// </summary>
        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            // The pairs must be copied before anything else, because the dictionary is cleared
            // below and this list is the only source for refilling it.
            List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);

            // Only "id" is handled. Any other option leaves the copy in its enumerated order, but
            // the dictionary is still cleared and refilled from it.
            switch( sortOption )
            {
            case "id":
                if (sortType == ServerDataPool.eSortType.DescendingOrder)
                {
                    list.Sort(this.IdDescCompare);
                }
                else
                {
                    list.Sort(this.IdAsceCompare);
                }
                break;
            }
            // ソートされたリストで更新する
            this.dictionary.Clear();
            foreach( var pair in list )
            {
                this.dictionary.Add(pair.Key, pair.Value);
            }
        }

        private CardExpTableMasterData GetDataAtKey(int key)
        {
            // The int key is looked up as its decimal string, so 15 becomes "15". It finds a row
            // only if the dictionary is keyed that way.
            return (CardExpTableMasterData)this.dictionary[key.ToString()];
        }

        /// <summary>
        /// When nothing matches, or the dictionary is empty, this returns null.
        /// </summary>
        private CardExpTableMasterData GetData(string searchOption , object searchObject)
        {
            CardExpTableMasterData data = new CardExpTableMasterData();
            // Rows are tested in the dictionary's enumeration order. When several rows match, the
            // first one reached wins, and that depends on the last Sort.
            foreach( var pair in this.dictionary )
            {
                data = (CardExpTableMasterData)pair.Value;
                if( true == data.IsMatch( searchOption , searchObject ) )
                {
                    return data;
                }
            }
            return null;
        }
        /// <summary>
        /// The array starts at length 1 and grows to count + 1 on each match, then is trimmed to
        /// the match count, so zero matches yield an empty array.
        /// </summary>
        private CardExpTableMasterData[] GetDatas(string searchOption, object searchObject)
        {
            CardExpTableMasterData[] datas = new CardExpTableMasterData[1];

            int count = 0;
            foreach (var pair in this.dictionary)
            {
                if (((CardExpTableMasterData)pair.Value).IsMatch(searchOption, searchObject))
                {
                    // With three matches, the array is resized to 1, 2 and then 3 before each
                    // store. The final Resize then leaves it at length 3.
                    if (datas.Length <= count + 1)
                    {
                        Array.Resize(ref datas, count + 1);
                    }
                    datas[count] = (CardExpTableMasterData)pair.Value;
                    ++count;
                }
            }
            Array.Resize(ref datas, count);
            return datas;
        }


        /// <summary>
        /// Subtracting the ids gives the comparison's sign. For ids 3 and 7, with arg1 = 3, the
        /// descending compare returns 7 - 3 = 4, so 3 sorts after 7. The ascending compare returns
        /// -4 and puts 3 first.
        /// </summary>
        private int IdDescCompare( KeyValuePair<string,AbstractData> arg1 , KeyValuePair<string,AbstractData> arg2 )
        {
            return ((CardExpTableMasterData)arg2.Value).id	- ((CardExpTableMasterData)arg1.Value).id;
        }
        private int IdAsceCompare( KeyValuePair<string,AbstractData> arg1 , KeyValuePair<string,AbstractData> arg2 )
        {
            return ((CardExpTableMasterData)arg1.Value).id	- ((CardExpTableMasterData)arg2.Value).id;
        }

    };

}
