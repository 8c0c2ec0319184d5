/*
 * Holds the cards placed in user decks, with order as each record's PrimaryKey, plus a list type
 * that searches and sorts them. IsMatch unboxes the search value as an int for each of its three
 * fields. The list's Search and SearchAll send each option to a linear scan over the inherited
 * dictionary, and Sort rebuilds that dictionary in the chosen order.
 */
namespace Scramble.Game.Master
{
    using System;
    using System.Collections.Generic;
    using Scramble.Lib.Api;
    using UnityEngine;

    /// <summary>
    /// ユーザーデッキデータ
    /// </summary>
    [Serializable]
    public class UserDeckUserCardData : AbstractData
    {
        [SerializeField] public int order;  //順番
        [SerializeField] public int user_deck_id;   //UserデータID
        [SerializeField] public int user_card_id;   //ユーザーカードID

        public UserDeckUserCardData()
        {
        }

        /// <summary>
        /// The key is order alone, not combined with user_deck_id, so cards in different decks with
        /// the same order give equal keys.
        /// </summary>
        public override string PrimaryKey
        {
            get { return order.ToString(); }
        }

        /// <summary>
        /// Each case unboxes obj as int, so passing a long or a string throws InvalidCastException;
        /// an unknown field name returns false.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            bool isMatch = false;
            // 言語設定やマスターデータごとに変化する変数はSwitch-Caseをつかわない
            switch (searchObject)
            {
                case "order":
                    isMatch = ((int)obj == order ? true : false);
                    break;
                case "user_deck_id":
                    isMatch = ((int)obj == user_deck_id ? true : false);
                    break;
                case "user_card_id":
                    isMatch = ((int)obj == user_card_id ? true : false);
                    break;
                default: break;
            }
            return isMatch;
        }
    }

    public class UserDeckUserCardList : AbstractList
    {
        #region constructor

        public UserDeckUserCardList()
        {
        }

        #endregion

        #region impliment virtual functions

        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        public override void Remove(string[] primaryKeys)
        {
            base.Remove(primaryKeys);
        }

        /// <summary>
        /// Single-result search supports only "key", a dictionary lookup by the int's string form,
        /// and "user_card_id". "order" and "user_deck_id" fall to the default and return null. The
        /// new instance created first is always replaced.
        /// </summary>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            UserDeckUserCardData data = new UserDeckUserCardData();

            switch (searchOption)
            {
                case "key":
                    data = GetUserDeckUserCardDataAtKey((int)searchObject);
                    break;
                case "user_card_id":
                    data = GetUserDeckUserCardData(searchOption, searchObject);
                    break;
                default:
                    data = null;
                    break;
            }

            return data;
        }

        /// <summary>
        /// Returns null for any option besides the three field names, and an empty array when a
        /// supported field has no match.
        /// </summary>
        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            UserDeckUserCardData[] datas;
            switch (searchOption)
            {
                case "order":
                case "user_deck_id":
                case "user_card_id":
                    datas = GetUserDeckUserCardDatas(searchOption, searchObject);
                    break;
                default:
                    datas = null;
                    break;
            }

            return datas;
        }

        /// <summary>
        /// Copies the entries, sorts the copy by order, then clears the dictionary and re-adds
        /// every pair in sorted order. An unsupported sortOption skips the sort but still clears
        /// the dictionary and re-adds the pairs in their existing order.
        /// </summary>
        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);

            switch (sortOption)
            {
                case "order":
                    if (sortType == ServerDataPool.eSortType.DescendingOrder)
                    {
                        sortList.Sort(IdDescCompare);
                    }
                    else
                    {
                        sortList.Sort(IdAsceCompare);
                    }
                    break;

                default:
                    break;
            }
            dictionary.Clear();
            foreach (KeyValuePair<string, AbstractData> pair in sortList)
            {
                dictionary.Add(pair.Key, pair.Value);
            }
        }

        #endregion

        #region private functions

        UserDeckUserCardData GetUserDeckUserCardDataAtKey(int key)
        {
            return (UserDeckUserCardData)dictionary[key.ToString()];
        }

        /// <summary>
        /// Returns the first match in dictionary enumeration order, or null when nothing matches.
        /// </summary>
        UserDeckUserCardData GetUserDeckUserCardData(string searchOption, object searchObject)
        {
            UserDeckUserCardData userDeckUserCardData = new UserDeckUserCardData();
            foreach (KeyValuePair<string, AbstractData> pair in dictionary)
            {
                userDeckUserCardData = (UserDeckUserCardData)pair.Value;
                if (userDeckUserCardData.IsMatch(searchOption, searchObject) == true)
                {
                    return userDeckUserCardData;
                }
            }

            return null;
        }

        /// <summary>
        /// The test Length &lt;= count+1 holds on every match, so two matches resize the array to 1
        /// and then 2. The array ends exactly count long, and is empty when nothing matches.
        /// </summary>
        UserDeckUserCardData[] GetUserDeckUserCardDatas(string searchOption, object searchObject)
        {
            UserDeckUserCardData[] userDeckUserCardDatas = new UserDeckUserCardData[0];
            int count = 0;
            foreach (KeyValuePair<string, AbstractData> pair in dictionary)
            {

                bool is_match = ((UserDeckUserCardData)pair.Value).IsMatch(searchOption, searchObject);
                if (is_match)
                {
                    if (userDeckUserCardDatas.Length <= count + 1)
                    {
                        System.Array.Resize(ref userDeckUserCardDatas, count + 1);
                    }

                    userDeckUserCardDatas[count] = (UserDeckUserCardData)pair.Value;
                    ++count;
                }
            }

            return userDeckUserCardDatas;
        }

        /// <summary>
        /// Subtraction comparer: orders 3 and 5 give 5−3 = 2 here, so 5 sorts first; the ascending
        /// twin below gives −2 and puts 3 first.
        /// </summary>
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            return ((UserDeckUserCardData)arg2.Value).order - ((UserDeckUserCardData)arg1.Value).order; // 降順
        }

        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            return ((UserDeckUserCardData)arg1.Value).order - ((UserDeckUserCardData)arg2.Value).order; // 昇順
        }
        #endregion
    }
}
