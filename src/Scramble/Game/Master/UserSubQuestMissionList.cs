/*
 * Keeps the user's sub-quest mission records in the inherited dictionary and answers lookups by
 * key, id, event_quest_id and mission_id, plus reordering by id. Search gives the first record
 * IsMatch accepts in enumeration order, and SearchAll gives an array of every accepted record.
 * Options outside the cases give null. A Sort on "id" rewrites dictionary in id order, which
 * decides which record the first-match scan returns when several match.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    /// <summary>
    /// ユーザのサブクエストミッションリスト
    /// </summary>
    public class UserSubQuestMissionList : AbstractList
	{
		public UserSubQuestMissionList() : base()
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
            UserSubQuestMissionData data = new UserSubQuestMissionData();

            switch (searchOption) {
            case "key":
                // A boxed int is needed, and its decimal string, such as "12" for 12, is the
                // dictionary key looked up.
                data = GetDataAtKey((int)searchObject);
                break;
            case "id":
                // IsMatch treats "id" as a string compared with PrimaryKey, so id searches pass
                // text.
                data = GetData(searchOption, searchObject);
                break;
            case "event_quest_id":
                data = GetData(searchOption, searchObject);
                break;
            case "mission_id":
                data = GetData(searchOption, searchObject);
                break;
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
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            UserSubQuestMissionData[] datas;

            // There is no "key" option here, so a key request yields null from the default case.
            switch (searchOption) {
            case "id":
                datas = GetDatas(searchOption, searchObject);
                break;
            case "event_quest_id":
                datas = GetDatas(searchOption, searchObject);
                break;
            case "mission_id":
                datas = GetDatas(searchOption, searchObject);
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
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			// ソート用リスト作成
            List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);

            // Any option other than "id" leaves dictionary untouched, since the clear-and-refill
            // sits inside that case.
            switch (sortOption) {
            case "id":
                if (sortType == ServerDataPool.eSortType.DescendingOrder) {
                    sortList.Sort(IdDescCompare);
                } else {
                    sortList.Sort(IdAsceCompare);
                }
                // Clearing and re-adding in sorted order is what makes later dictionary scans
                // follow ids.
                dictionary.Clear();
                foreach (var kv in sortList) {
                    dictionary.Add( kv.Key, kv.Value );
                }
                break;
			default:
				break;
			}
            return;
		}
        /// <summary>
        /// キーを指定してデータを取得する
        /// </summary>
        /// <param name='key'>
        /// キー
        /// </param>
        private UserSubQuestMissionData GetDataAtKey( int key )
        {
            return (UserSubQuestMissionData)dictionary[ key.ToString() ];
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
        private UserSubQuestMissionData GetData( string searchOption, object searchObject )
        {
            UserSubQuestMissionData data = new UserSubQuestMissionData();
			// Returns the first accepted record straight from the loop, and null when none matches
			// or dictionary is empty.
			foreach( var d in dictionary )
			{
                data = (UserSubQuestMissionData)d.Value;
				if( data.IsMatch( searchOption, searchObject ) )
				{
					return data;
				}
			}
			return null;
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
        private UserSubQuestMissionData[] GetDatas(string searchOption, object searchObject)
        {
            // Begins with one slot and resizes to no + 1 per match, so with at least one match the
            // result length equals the match count; three matches end at length 3. With no match,
            // a one-slot array holding null is returned.
            UserSubQuestMissionData[] datas = new UserSubQuestMissionData[1];
            int no = 0;

            foreach (var d in dictionary) {
                if (((UserSubQuestMissionData)d.Value).IsMatch(searchOption, searchObject)) {
                    if (datas.Length <= (no + 1)) {
                        Array.Resize(ref datas, (no + 1));
                    }
                    datas[no] = (UserSubQuestMissionData)d.Value;
                    no++;
                }
            }

            return datas;
        }

		// IDの降順の比較
        private int IdDescCompare( KeyValuePair< string, AbstractData > arg1, KeyValuePair< string, AbstractData > arg2 )
        {
            // With arg1 id 9 and arg2 id 4, 4 - 9 = -5, so 9 comes first, giving descending order.
            return ((UserSubQuestMissionData)arg2.Value).id - ((UserSubQuestMissionData)arg1.Value).id;
        }
        
		// IDの昇順の比較
        private int IdAsceCompare( KeyValuePair< string, AbstractData > arg1, KeyValuePair< string, AbstractData > arg2 )
        {
            // With ids 4 and 9, 4 - 9 = -5 puts 4 first, giving ascending order.
            return ((UserSubQuestMissionData)arg1.Value).id - ((UserSubQuestMissionData)arg2.Value).id;
        }
	}
}
