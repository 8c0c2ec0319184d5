/*
 * Holds per-level master rows keyed by level: the exp threshold that UserData's level methods
 * compare against, plus per-level stamina, friend, home and fort values. GetMasterByLevel fetches
 * the pool's UserExpMasterList and searches it by "level". The list's Search and SearchAll scan
 * the inherited dictionary with IsMatch, and Sort rebuilds that dictionary in level order.
 */
namespace Scramble.Game.Master
{
	using System;
	using System.Collections.Generic;
	using Scramble.Lib.Api;
	using UnityEngine;

    /// <summary>
	/// UserExpMasterデータ
	/// </summary>
	[Serializable]
	public class UserExpMasterData : AbstractData
	{
		[SerializeField] public int level;
		[SerializeField] public int exp;
		[SerializeField] public int max_stamina;
		[SerializeField] public int max_friend_count;
		[SerializeField] public int home_hp;
		[SerializeField] public int home_attack;
		[SerializeField] public int home_destructive;
		[SerializeField] public int fort_hp;
		[SerializeField] public int fort_attack;
		[SerializeField] public int fort_destructive;

		#region constructor

		public UserExpMasterData() { }

		#endregion

		#region public abstract function

		public override string PrimaryKey
		{
			get { return level.ToString(); }
		}
		#endregion
		
		#region impliment virtual functions

		/// <summary>
		/// Convert.ToInt32 accepts a boxed int or a numeric string, so both 5 and "5" match level
		/// 5. A non-numeric string throws FormatException, and null converts to 0.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool isMatch = false;
			// 言語設定やマスターデータごとに変化する変数はSwitch-Caseをつかわない
			switch (searchObject)
			{
			case "level":
                if (Convert.ToInt32(obj) == level)
				{
					isMatch = true;
				}
				else
				{
					isMatch = false;
				}
				break;
			default: break;
			}

			return isMatch;
		}
        #endregion

        /// <summary>
        /// Passes the level as a string, which IsMatch converts back to int. If the pool's list is
        /// not a UserExpMasterList, list stays null and the call throws NullReferenceException; a
        /// level with no row returns null.
        /// </summary>
        public static UserExpMasterData GetMasterByLevel(int level)
        {
            UserExpMasterData data = null;

            UserExpMasterList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserExpMasterData) as UserExpMasterList;
            data = list.Search("level", level.ToString()) as UserExpMasterData;

            return data;
        }
	}

	public class UserExpMasterList : AbstractList
	{
		#region constructor
		
		public UserExpMasterList()
		{}

		#endregion
		
		#region impliment virtual functions

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// "key" looks up by the int's string form; "level" scans and returns the first row whose
		/// level matches.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			UserExpMasterData data = new UserExpMasterData();
			
			switch (searchOption)
			{
			case "key":
				data = GetDataAtKey((int)searchObject);
				break;
			case "level":
				data = GetData(searchOption, searchObject);
				break;
			default:
				data = null;
				break;
			}
			
			return data;
		}

		/// <summary>
		/// Only "level" is supported; other options return null.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			UserExpMasterData[] datas;
			switch (searchOption)
			{
			case "level":
				datas = GetDatas(searchOption, searchObject);
				break;
			default:
				datas = null;
				break;
			}
			
			return datas;
		}

		/// <summary>
		/// Only "level" sorts; every option ends with the dictionary cleared and refilled from the
		/// copy.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);
			
			switch (sortOption)
			{
			case "level":
				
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

		UserExpMasterData GetDataAtKey(int key)
		{
            return (UserExpMasterData)dictionary[key.ToString()];
		}
		
		UserExpMasterData GetData(string searchOption, object searchObject)
		{
            UserExpMasterData data = new UserExpMasterData();
			foreach (KeyValuePair<string, AbstractData> pair in dictionary)
			{
				data = (UserExpMasterData)pair.Value;
				if (data.IsMatch(searchOption, searchObject) == true)
				{
					return data;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Grows by one slot per match, so the array length equals the match count.
		/// </summary>
		UserExpMasterData[] GetDatas(string searchOption, object searchObject)
		{
            UserExpMasterData[] datas = new UserExpMasterData[0];
			int count = 0;
			foreach (KeyValuePair<string, AbstractData> pair in dictionary)
			{

				bool is_match = ((UserExpMasterData)pair.Value).IsMatch(searchOption, searchObject);
				if(is_match)
				{
					if (datas.Length <= count+1)
					{
						System.Array.Resize( ref datas, count+1 );
					}
				
                    datas[count] = (UserExpMasterData)pair.Value;
					++count;
				}
			}
			
			return datas;
		}

		/// <summary>
		/// Levels 2 and 5 give 3 here, putting 5 first; the ascending comparer gives −3.
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((UserExpMasterData)arg2.Value).level - ((UserExpMasterData)arg1.Value).level; // 降順
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((UserExpMasterData)arg1.Value).level - ((UserExpMasterData)arg2.Value).level; // 昇順
		}

        #endregion
    }
}
