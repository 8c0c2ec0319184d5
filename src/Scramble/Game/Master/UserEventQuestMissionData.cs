/*
 * Holds per-user mission records within event quests, with completed_at and count fields, plus a
 * list type to search and sort them. GetWithQuestId runs SearchAll on the pool's list to collect
 * every mission of one quest. Search and SearchAll send "id", "event_quest_id" and "mission_id"
 * through linear scans that test each record's IsMatch, and Sort rebuilds the inherited dictionary
 * by id.
 */
namespace Scramble.Game.Master
{
    using System;
    using System.Collections.Generic;
    using Scramble.Lib.Api;
    using UnityEngine;

    /// <summary>
	/// ユーザーイベントクエストミッションデータ
	/// </summary>
	[Serializable]
	public class UserEventQuestMissionData : AbstractData
    {
        [SerializeField] public int id;
        [SerializeField] public int user_id;
        [SerializeField] public int event_quest_id;
        [SerializeField] public int mission_id;
        [SerializeField] public int completed_at;
        [SerializeField] public int count;

		public UserEventQuestMissionData (){}

		/// <summary>
		/// The as-cast to the derived array type succeeds when SearchAll built a
		/// UserEventQuestMissionData[], as GetDatas below does, and gives null otherwise.
		/// </summary>
		public static UserEventQuestMissionData[] GetWithQuestId(int questId)
		{
			ServerDataPool pool = ServerDataPool.Instance;
			UserEventQuestMissionData[] datas = pool.GetList (ServerDataPool.eDataType.UserEventQuestMissionData).SearchAll ("event_quest_id", questId) as UserEventQuestMissionData[];
			return datas;
		}
		
		public override string PrimaryKey
        {
			get
            {
				return id.ToString();
			}
		}

		/// <summary>
		/// "id" casts obj to string and compares it with id.ToString(); the other two need boxed
		/// ints. A mismatched type throws InvalidCastException.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
        {
			switch (searchObject)
            {
			case "id":
                return (string)obj == PrimaryKey;
			case "event_quest_id":
                return (int)obj == event_quest_id;
			case "mission_id":
				return (int)obj == mission_id;
			default:
				return false;
			}
		}
	}

	public class UserEventQuestMissionList : AbstractList
    {
		#region constructor
		public UserEventQuestMissionList()
		{}
		#endregion
		
		#region impliment virtual functions

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// Returns the first match for any of the three fields and a direct lookup for "key";
		/// anything else gives null.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
        {
            UserEventQuestMissionData data = new UserEventQuestMissionData();

			switch (searchOption)
            {
			case "key":
				data = GetDataAtKey((int)searchObject);
				break;
			case "id":
			case "event_quest_id":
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
		/// Unsupported options return null.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			UserEventQuestMissionData[] datas;
			switch (searchOption)
            {
			case "id":
			case "event_quest_id":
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
		/// Only "id" changes the order; in every case the dictionary is cleared and refilled from
		/// the copied list.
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

		UserEventQuestMissionData GetDataAtKey(int key)
		{
			return (UserEventQuestMissionData)dictionary[key.ToString()];
		}
		
		/// <summary>
		/// First match in dictionary enumeration order, or null.
		/// </summary>
		UserEventQuestMissionData GetData(string searchOption, object searchObject)
		{
			UserEventQuestMissionData data = new UserEventQuestMissionData();
			foreach (KeyValuePair<string, AbstractData> pair in dictionary)
            {
				data = (UserEventQuestMissionData)pair.Value;
				if (data.IsMatch(searchOption, searchObject) == true)
				{
					return data;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Each match sets the length to count+1 where needed, so for one or more matches the array
		/// ends exactly as long as the match count.
		/// </summary>
		UserEventQuestMissionData[] GetDatas(string searchOption, object searchObject)
		{
			UserEventQuestMissionData[] datas = new UserEventQuestMissionData[1];
			int count = 0;
			foreach (KeyValuePair<string, AbstractData> pair in dictionary)
            {

				bool is_match = ((UserEventQuestMissionData)pair.Value).IsMatch(searchOption, searchObject);
				if(is_match)
				{
					if (datas.Length <= count+1)
					{
						System.Array.Resize( ref datas, count+1 );
					}
					
					datas[count] = (UserEventQuestMissionData)pair.Value;
					++count;
				}
			}
			
			return datas;
		}

		/// <summary>
		/// Ids 4 and 6 return 2 here, so 6 sorts ahead; the ascending comparer returns −2.
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((UserEventQuestMissionData)arg2.Value).id - ((UserEventQuestMissionData)arg1.Value).id; // 降順
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((UserEventQuestMissionData)arg1.Value).id - ((UserEventQuestMissionData)arg2.Value).id; // 昇順
		}

        #endregion
    }
}
