/*
 * Holds per-user status records for event quests and a list type to search and sort them.
 * GetWithQuestId asks the pool's list to Search by event_quest_id. Search sends "id" and
 * "event_quest_id" to a linear scan that tests each record's IsMatch, and Sort rebuilds the
 * inherited dictionary in id order.
 */
namespace Scramble.Game.Master
{
    using System;
    using System.Collections.Generic;
    using Scramble.Lib.Api;
    using UnityEngine;

    /// <summary>
	/// ユーザーイベントクエスト詳細データ
	/// </summary>
	[Serializable]
	public class UserEventQuestDetailData : AbstractData
    {
        [SerializeField] public int id;
        [SerializeField] public int user_id;
        [SerializeField] public int event_quest_id;
        [SerializeField] public int status;
        [SerializeField] public string created_at;
        [SerializeField] public string updated_at;

		public UserEventQuestDetailData (){}

		public static UserEventQuestDetailData GetWithQuestId(int questId)
		{
			ServerDataPool pool = ServerDataPool.Instance;
			UserEventQuestDetailData data = pool.GetList (ServerDataPool.eDataType.UserEventQuestDetailData).Search ("event_quest_id", questId) as UserEventQuestDetailData;
			return data;
		}
		
		public override string PrimaryKey
        {
			get
            {
				return id.ToString();
			}
		}

		/// <summary>
		/// The "id" case casts obj to string and compares it with id.ToString(), so callers pass
		/// "42" rather than 42. "event_quest_id" needs a boxed int, and a wrong type throws
		/// InvalidCastException.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
        {
			switch (searchObject)
            {
			case "id":
                return (string)obj == PrimaryKey;
			case "event_quest_id":
                return (int)obj == event_quest_id;
			default:
				return false;
			}
		}
	}

	public class UserEventQuestDetailList : AbstractList
    {
		#region constructor
		
		public UserEventQuestDetailList()
		{}

		#endregion
		
		#region impliment virtual functions

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// "key" does a direct dictionary lookup on the int's string form; an unknown option
		/// returns null.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
        {
            UserEventQuestDetailData data = new UserEventQuestDetailData();

			switch (searchOption)
            {
			case "key":
				data = GetDataAtKey((int)searchObject);
				break;
			case "id":
			case "event_quest_id":
				data = GetData(searchOption, searchObject);
				break;
			default:
				data = null;
				break;
			}
			
			return data;
		}

		/// <summary>
		/// Any option other than "id" or "event_quest_id" yields null rather than an empty array.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			UserEventQuestDetailData[] datas;
			switch (searchOption)
            {
			case "id":
			case "event_quest_id":
				datas = GetDatas(searchOption, searchObject);
				break;
			default:
				datas = null;
				break;
			}
			
			return datas;
		}

		/// <summary>
		/// Only "id" sorts; any other option clears the dictionary and re-adds the pairs in their
		/// prior order.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);
			
			switch (sortOption)
            {
			case "id":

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

		UserEventQuestDetailData GetDataAtKey(int key)
		{
			return (UserEventQuestDetailData)dictionary[key.ToString()];
		}
		
		/// <summary>
		/// When the loop ends without a match, data still holds the last record visited. The flag
		/// tells that case apart so null is returned instead of an unrelated record.
		/// </summary>
		UserEventQuestDetailData GetData(string searchOption, object searchObject)
		{
			UserEventQuestDetailData data = new UserEventQuestDetailData();
			bool is_match = false;
			foreach (KeyValuePair<string, AbstractData> pair in dictionary)
			{
				data = (UserEventQuestDetailData)pair.Value;
				if (data.IsMatch(searchOption, searchObject) == true)
				{
					is_match = true;
					break;
				}
			}
			if( !is_match )
			{
				data = null;
			}
			
			return data;
			
		}

		/// <summary>
		/// Grows by one slot per match, so the length equals the match count and is zero when
		/// nothing matches.
		/// </summary>
		UserEventQuestDetailData[] GetDatas(string searchOption, object searchObject)
		{
			UserEventQuestDetailData[] datas = new UserEventQuestDetailData[0];
			int count = 0;
			foreach (KeyValuePair<string, AbstractData> pair in dictionary)
			{

				bool is_match = ((UserEventQuestDetailData)pair.Value).IsMatch(searchOption, searchObject);
				if(is_match)
				{
					if (datas.Length <= count+1)
					{
						System.Array.Resize( ref datas, count+1 );
					}
					
					datas[count] = (UserEventQuestDetailData)pair.Value;
					++count;
				}
			}
			
			return datas;
		}

		/// <summary>
		/// Ids 7 and 9 return 2 here, putting 9 first; the ascending comparer returns −2.
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((UserEventQuestDetailData)arg2.Value).id - ((UserEventQuestDetailData)arg1.Value).id; // 降順
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((UserEventQuestDetailData)arg1.Value).id - ((UserEventQuestDetailData)arg2.Value).id; // 昇順
		}

        #endregion
    }
}
