/*
 * Keyed list of InformationGetData entries stored in the inherited dictionary. Search and
 * SearchAll dispatch on an option string, either to a direct key lookup or to a scan that calls
 * each entry's IsMatch. Sort reorders the stored entries by priority by clearing the dictionary
 * and filling it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class InformationList : AbstractList
	{
        #region == OverrideFunctions ==

		/// <summary>
		/// データをセット
		/// </summary>
		/// <param name="datas"></param>
		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// 一件探す
		/// </summary>
		/// <param name="searchOption"></param>
		/// <param name="searchObject"></param>
		/// <returns></returns>
		public override AbstractData Search(string searchOption, object searchObject) 
		{
			InformationGetData rt = null;

			switch (searchOption)
			{
				default:
				{
					rt = null;
					break;
				}
				case "key":
				{
					// searchObject must be a boxed int; it is turned into the string key used by
					// the dictionary.
					rt = GetDataAtKey((int)searchObject);
					break;
				}
				case "id":
				case ("display_target"):
				{
					rt = GetData(searchOption, searchObject);
					break;
				}
			}

			return rt;
		}
		
		/// <summary>
		/// 一覧を探す
		/// </summary>
		/// <param name="searchOption"></param>
		/// <param name="searchObject"></param>
		/// <returns></returns>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			InformationGetData[] rt = null;
			switch (searchOption)
			{
				// Options that are not recognised return null rather than throwing.
				default:
				{
					rt = null;
					break;
				}
				case "id":
				{
					rt = GetDatas(searchOption, searchObject);
					break;
				}
			}
			return rt;
		}

		/// <summary>
		/// ベーシックIdを元にソートする
		/// </summary>
		/// <param name="sortType"></param>
		/// <param name="sortOption"></param>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption) 
		{
			// The entries are copied out first because the dictionary itself is cleared and
			// refilled below.
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(dictionary);
			switch (sortOption)
			{
				case "priority":
					{
						if (sortType == ServerDataPool.eSortType.DescendingOrder) 
						{
							list.Sort(PriorityDescCompare);
						}
                        else
						{
							list.Sort(PriorityAsceCompare);
						}
						break;
					}
				default:
					break;
			}

			// Refills in list order; for an option other than "priority" the list is left
			// unsorted, so the same entries are re-added in the order they were copied.
			dictionary.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				dictionary.Add(list[i].Key, list[i].Value);
			}
		}
        #endregion

        #region == PrivateFunctions ==
        /// <summary>
        /// キーからの一件データシーク
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
		private InformationGetData GetDataAtKey(int key)
		{
			return(InformationGetData)dictionary[key.ToString()];
		}

		/// <summary>
		/// 一件データのシーク
		/// </summary>
		/// <param name="searchOption"></param>
		/// <param name="searchObject"></param>
		/// <returns></returns>
		private InformationGetData GetData(string searchOption, object searchObject)
		{
			// When nothing matches, this returns null.
			InformationGetData rt = null;
			foreach (KeyValuePair<string, AbstractData> item in dictionary)
			{
				InformationGetData data = (InformationGetData)item.Value;
				if (data.IsMatch(searchOption, searchObject))
				{
					rt = data;
					break;
				}
			}
			return rt;
		}

		/// <summary>
		/// 複数件データのシーク
		/// </summary>
		/// <param name="searchOption"></param>
		/// <param name="searchObject"></param>
		/// <returns></returns>
		private InformationGetData[] GetDatas(string searchOption, object searchObject)
		{
			InformationGetData[] rt = new InformationGetData[1];
			int idx = 0;
			bool isContain = false;

			foreach (KeyValuePair<string, AbstractData> item in dictionary)
			{
				if (((InformationGetData)item.Value).IsMatch(searchOption, searchObject))
				{
					isContain = true;
					// The array starts at length 1 and grows to idx + 1, so it ends as long as the
					// match count: the first match resizes 1 to 1, the second 1 to 2, and the
					// third 2 to 3.
					if ((rt.Length) <= (idx + 1))
					{
						Array.Resize(ref rt, idx + 1);
					}
					rt[idx] = (InformationGetData)item.Value;
					idx++;
				}
			}

			// Returns null, not an empty array, when nothing matched.
			return isContain ? rt : null;
		}

		// 優先順位比較処理
		private int PriorityDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Descending: priorities 5 and 2 give 2 - 5 = -3, so 5 sorts first.
			return (((InformationGetData)arg2.Value).priority - ((InformationGetData)arg1.Value).priority);
		}

		private int PriorityAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Ascending: the same pair gives 5 - 2 = 3, so 2 sorts first.
			return (((InformationGetData)arg1.Value).priority - ((InformationGetData)arg2.Value).priority);
		}
        #endregion
	}
}
