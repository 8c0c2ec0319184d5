/*
 * Holds one ability's per-level texts and numbers from server data, plus a keyed list that finds
 * and orders those records. The static GetMaster fetches this data type's list from ServerDataPool
 * and asks it for a record by the id's string form. The list's Search and SearchAll scan the
 * entries and let each record's IsMatch decide what counts as a match. The level getters treat any
 * level of 5 or more as level 5. Sort rebuilds the list's dictionary in id order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	//サーバーからいただくデータ
	//api/users/lab/index/get
	//単体能力マスターデータ
	public class SingleAbilityMasterData : AbstractData
	{
		/// <summary>能力の種類 (ability_type)</summary>
		public enum SINGLE_ABILITY_UNIT_TYPE
		{
			NONE = 0,
			USE_ON_QUEST = 1,	// クエストでのみ発動する
		}

		[SerializeField]
		public int id;
		[SerializeField]
		public int ability_type;
		[SerializeField]
		public string quest_ability_title;
		/// <summary>
		/// Per-level texts read by GetAbilityDescription: levels 0 and 1 read description_lv1, and
		/// levels 5 and above read description_lv5.
		/// </summary>
		[SerializeField]
		public string description_lv1;
		[SerializeField]
		public string description_lv2;
		[SerializeField]
		public string description_lv3;
		[SerializeField]
		public string description_lv4;
		[SerializeField]
		public string description_lv5;
		[SerializeField]
		public string description_lv6;
		[SerializeField]
		public string description_lv7;
		[SerializeField]
		public string description_lv8;
		[SerializeField]
		public string description_lv9;
		[SerializeField]
		public string description_lv10;
		[SerializeField]
		public int unit_ability_id1;
		[SerializeField]
		public int unit_ability_id2;
		[SerializeField]
		public int unit_ability_id3;
		/// <summary>
		/// Per-level numbers read by GetAbilityParam, where levels of 5 and above read param_lv5.
		/// </summary>
		[SerializeField]
		public int param_lv1;
		[SerializeField]
		public int param_lv2;
		[SerializeField]
		public int param_lv3;
		[SerializeField]
		public int param_lv4;
		[SerializeField]
		public int param_lv5;
		[SerializeField]
		public int param_lv6;
		[SerializeField]
		public int param_lv7;
		[SerializeField]
		public int param_lv8;
		[SerializeField]
		public int param_lv9;
		[SerializeField]
		public int param_lv10;
		/// <summary>
		/// キーの取得
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// The decimal string of id, so 12 becomes "12", the same text that GetDataAtKey and
			// GetMaster build from an int.
			get { return id.ToString(); }
		}
		/// <summary>
		/// レベルに応じたタイトルの取得
		/// </summary>
		/// <returns>The ability title.</returns>
		/// <param name="level">Level.</param>
		public string GetAbilityTitle(int level)
		{
			// Levels above 5 collapse to 5 so they all get the MAX suffix; for example, level 8
			// becomes 5 and yields the title plus "(Lv.MAX)".
			if (level >= 5)
			{
				level = 5;
			}
			switch (level)
			{
			// Level 0 shares the Lv.1 label with level 1.
			case 0:
			case 1:
				return this.quest_ability_title + "(Lv.1)";
			case 2:
				return this.quest_ability_title + "(Lv.2)";
			case 3:
				return this.quest_ability_title + "(Lv.3)";
			case 4:
				return this.quest_ability_title + "(Lv.4)";
			case 5:
				return this.quest_ability_title + "(Lv.MAX)";
			}
			// After the clamp, every level from 0 up has a case, so only negative levels reach
			// this line and get no title.
			return string.Empty;
		}
		/// <summary>
		/// レベルによって説明文変更
		/// </summary>
		/// <returns>The ability description.</returns>
		/// <param name="level">Level.</param>
		public string GetAbilityDescription(int level)
		{
			//(Lv.MAX)
			if (level >= 5)
			{
				return this.description_lv5;
			}
			switch (level)
			{
			// As in GetAbilityTitle, level 0 reads the level 1 text.
			case 0:
			case 1:
				return this.description_lv1;
			case 2:
				return this.description_lv2;
			case 3:
				return this.description_lv3;
			case 4:
				return this.description_lv4;
			case 5:
				return this.description_lv5;
			}
			// Only negative levels reach this line.
			return string.Empty;
		}
		/// <summary>
		/// レベルごとのパラメータ取得
		/// </summary>
		/// <returns>The ability param.</returns>
		/// <param name="level">Level.</param>
		public int GetAbilityParam(int level)
		{
			//(Lv.MAX)
			if (level >= 5)
			{
				return this.param_lv5;
			}
			switch (level)
			{
			case 1:
				return this.param_lv1;
			case 2:
				return this.param_lv2;
			case 3:
				return this.param_lv3;
			case 4:
				return this.param_lv4;
			case 5:
				return this.param_lv5;
			}
			// Level 0 has no case above, so it ends here with 0, as do negative levels.
			return 0;
		}
		/// <summary>
		/// 取得したvalueが合致するか判定する
		/// </summary>
		/// <returns><c>true</c>, if match was ised, <c>false</c> otherwise.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool isMatch = false;

			switch(searchObject)
			{
			case "id":
				// Convert.ToInt32 accepts a boxed int or a numeric string, so both 7 and "7" match
				// id 7. Any searchObject name other than "id" leaves isMatch false.
				if (Convert.ToInt32(obj) == this.id)
				{
					isMatch = true;
				}
				else
				{
					isMatch = false;
				}
				break;
			default:
				break;
			}

			return isMatch;
		}
		/// <summary>
		/// Idでのマスターデータ取得
		/// </summary>
		/// <returns>The master.</returns>
		/// <param name="primaryKey">Primary key.</param>
		public static SingleAbilityMasterData GetMaster(int primaryKey)
		{
			SingleAbilityMasterData masterData = null;

			SingleAbilityMasterList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SingleAbilitiesMasterData) as SingleAbilityMasterList;

			// The id is passed as its decimal string, and the as cast gives null when the lookup
			// returns nothing of this record type.
			masterData = list.Search(primaryKey.ToString()) as SingleAbilityMasterData;

			return masterData;
		}
	}

	public class SingleAbilityMasterList : AbstractList
	{
		public SingleAbilityMasterList() : base()
		{

		}

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		public override AbstractData Search(string searchOption, object searchObject)
		{
			// This instance is always replaced, because every case below assigns searchData.
			SingleAbilityMasterData searchData = new SingleAbilityMasterData();

			switch (searchOption)
			{
			// Direct key lookup. searchObject must be a boxed int here, because unboxing any other
			// type throws InvalidCastException.
			case "key":
				searchData = this.GetDataAtKey((int)searchObject);
				break;
			// Linear scan that returns the first record whose IsMatch accepts this option and
			// value.
			case "id":
			case "name":
				searchData = this.GetData(searchOption, searchObject);
				break;
			default:
				searchData = null;
				break;
			}

			return searchData;
		}

		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			SingleAbilityMasterData[] searchData;

			switch (searchOption)
			{
			// Same scan as Search, but it keeps every match in the dictionary's enumeration order.
			case "id":
				searchData = this.GetDatas(searchOption, searchObject);
				break;
			default:
				searchData = null;
				break;
			}

			return searchData;
		}

		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			// Sorting works on a copy of the pairs, then writes the order back.
			List<KeyValuePair<string, AbstractData>> data = new List<KeyValuePair<string, AbstractData>>(this.dictionary);

			// With an unknown sortOption the copy stays unsorted, yet the dictionary is still
			// cleared and refilled from it below.
			switch (sortOption)
			{
			case "id":
				if (sortType == ServerDataPool.eSortType.DescendingOrder)
				{
					data.Sort(this.IdDescCompare);
				}
				else
				{
					data.Sort(this.IdAsceCompare);
				}
				break;
			default:
				break;
			}
			// The refill adds the entries back in the copied list's order. The keys come from the
			// old dictionary, so Add never meets a duplicate.
			this.dictionary.Clear();
			foreach (KeyValuePair<string, AbstractData> pair in data)
			{
				this.dictionary.Add(pair.Key, pair.Value);
			}
		}

		private SingleAbilityMasterData GetDataAtKey(int key)
		{
			return (SingleAbilityMasterData)this.dictionary[key.ToString()];
		}

		private SingleAbilityMasterData GetData(string searchOption, object searchObject)
		{
			SingleAbilityMasterData temp = new SingleAbilityMasterData();

			foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
			{
				temp = (SingleAbilityMasterData)pair.Value;

				if (temp.IsMatch(searchOption, searchObject))
				{
					return temp;
				}
			}

			// With no match, or when the list has no rows, this returns null.
			return null;
		}

		private SingleAbilityMasterData[] GetDatas(string searchOption, object searchObject)
		{
			// This starts empty, so with no match the result is an empty array.
			SingleAbilityMasterData[] temp = new SingleAbilityMasterData[0];
			int index = 0;

			foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
			{
				if (((SingleAbilityMasterData)pair.Value).IsMatch(searchOption, searchObject))
				{
					// The array grows by one slot per match, so the length equals the number of
					// matches.
					if (temp.Length <= index + 1)
					{
						Array.Resize(ref temp, index + 1);
					}

					temp[index] = (SingleAbilityMasterData)pair.Value;
					index++;
				}
			}

			return temp;
		}

		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Subtracting the ids puts larger ids first. For arg1 id 3 and arg2 id 7 this returns
			// 7 - 3 = 4, so 7 sorts before 3.
			return ((SingleAbilityMasterData)arg2.Value).id - ((SingleAbilityMasterData)arg1.Value).id;
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// The ascending comparer: for arg1 id 3 and arg2 id 7 it returns -4, which places 3
			// before 7.
			return ((SingleAbilityMasterData)arg1.Value).id - ((SingleAbilityMasterData)arg2.Value).id;
		}
	}
}
