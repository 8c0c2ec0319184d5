/*
 * Keeps the user's quest mission records in the inherited dictionary and answers lookups and
 * reorderings on them. Search returns one record, either by a direct key lookup or as the first
 * record whose IsMatch accepts the option and value. SearchAll gathers every accepted record into
 * an array. Both scans walk dictionary in its current enumeration order, so a prior Sort on "id"
 * decides which record Search finds first when several match. Options outside the listed cases
 * make Search and SearchAll return null without scanning.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    /// <summary>
    /// データリスト
    /// </summary>
    public class UserQuestMissionList : AbstractList
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserQuestMissionList()
        {
        }

        /// <summary>
        /// データをセットする
        /// </summary>
        /// <param name='datas'>
        /// データ
        /// </param>
        public override void SetData( AbstractData[] datas )
        {
            base.SetData( datas );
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
        public override AbstractData Search( string searchOption, object searchObject )
        {
            UserQuestMissionData data = new UserQuestMissionData();

            // "key" goes straight to a dictionary lookup, while "id", "quest_detail_id" and
            // "mission_id" are left to UserQuestMissionData.IsMatch to interpret, so the value
            // type expected for those options is decided there.
            switch (searchOption) {
            case "key":
                // The cast requires searchObject to be a boxed int, and any other type throws
                // InvalidCastException before the lookup. The int is turned back into its decimal
                // string, so 42 becomes "42", to match the string keys.
                data = GetDataAtKey( (int)searchObject );
                break;
            case "id":
                data = GetData( searchOption, searchObject );
                break;
            case "quest_detail_id":
                data = GetData( searchOption, searchObject );
                break;
            case "mission_id":
                data = GetData( searchOption, searchObject );
                break;
            // Unsupported options give null, which callers cannot tell apart from a scan that
            // found nothing.
            default:
                data = null;
                break;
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
        public override AbstractData[] SearchAll( string searchOption, object searchObject )
        {
            UserQuestMissionData[] datas;

            // Unlike Search, there is no "key" option here, so a key request falls to the default
            // and yields null.
            switch (searchOption) {
            case "id":
                datas = GetDatas( searchOption, searchObject );
                break;
            case "quest_detail_id":
                datas = GetDatas( searchOption, searchObject );
                break;
            case "mission_id":
                datas = GetDatas( searchOption, searchObject );
                break;
            default:
                datas = null;
                break;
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
        public override void Sort( ServerDataPool.eSortType sortType, string sortOption )
        {
            // ソート用リスト作成
            List<KeyValuePair< string, AbstractData > > sortList = new List<KeyValuePair<string, AbstractData>>( dictionary );

            // Only "id" reorders, because the clear-and-refill runs inside that case alone; any
            // other option leaves dictionary exactly as it was.
            switch (sortOption) {
            case "id":
                if (sortType == ServerDataPool.eSortType.DescendingOrder) {
                    sortList.Sort( IdDescCompare );
                } else {
                    sortList.Sort( IdAsceCompare );
                }
                // The sorted pairs are written back by clearing and re-adding, so GetData and
                // GetDatas, which walk dictionary, see records in id order afterwards.
                dictionary.Clear();
                foreach (var kv in sortList) {
                    dictionary.Add( kv.Key, kv.Value );
                }
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// キーを指定してデータを取得する
        /// </summary>
        /// <param name='key'>
        /// キー
        /// </param>
        private UserQuestMissionData GetDataAtKey( int key )
        {
            return (UserQuestMissionData)dictionary[key.ToString()];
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
        private UserQuestMissionData GetData( string searchOption, object searchObject )
        {
            UserQuestMissionData data = null;
            // Returns the first record in enumeration order that IsMatch accepts, or null when
            // none does or dictionary is empty.
            foreach (var d in dictionary) {
                if (((UserQuestMissionData)d.Value).IsMatch( searchOption, searchObject )) {
                    data = (UserQuestMissionData)d.Value;
                    break;
                }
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
        private UserQuestMissionData[] GetDatas( string searchOption, object searchObject )
        {
            // The array starts with one slot and is resized to no + 1 on each match, so after the
            // scan its length equals the match count. With no match it stays one slot holding
            // null. For example, two matches give lengths 1 and then 2, with both slots filled.
            UserQuestMissionData[] datas = new UserQuestMissionData[1];
            int no = 0;

            foreach (var d in dictionary) {
                if (((UserQuestMissionData)d.Value).IsMatch( searchOption, searchObject )) {
                    if (datas.Length <= (no + 1)) {
                        Array.Resize( ref datas, (no + 1) );
                    }
                    datas[no] = (UserQuestMissionData)d.Value;
                    no++;
                }
            }

            return datas;
        }

        // IDの降順の比較
        private int IdDescCompare( KeyValuePair< string, AbstractData > arg1, KeyValuePair< string, AbstractData > arg2 )
        {
            // Subtraction gives the sign Sort needs: with arg1 id 7 and arg2 id 3, 3 - 7 = -4 is
            // negative, so 7 sorts ahead of 3 and the order is descending.
            return ((UserQuestMissionData)arg2.Value).id - ((UserQuestMissionData)arg1.Value).id;
        }

        // IDの昇順の比較
        private int IdAsceCompare( KeyValuePair< string, AbstractData > arg1, KeyValuePair< string, AbstractData > arg2 )
        {
            // With ids 3 and 7, 3 - 7 = -4 puts 3 first, giving ascending order.
            return ((UserQuestMissionData)arg1.Value).id - ((UserQuestMissionData)arg2.Value).id;
        }
    }
}
