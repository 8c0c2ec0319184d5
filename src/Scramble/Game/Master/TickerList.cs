/*
 * Holds TickerData rows in the inherited dictionary and answers lookups and sorts over it. Search
 * finds one row, either by dictionary key or as the first row whose IsMatch accepts an "id" or
 * "display_target" value. SearchAll gathers every matching row instead. Any other option gives
 * null. Sort reorders the entries by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master {
	public class TickerList : AbstractList {
		public TickerList() :
			base() {
		}

		public override void SetData(AbstractData[] datas) {
			base.SetData(datas);
		}
		
		/// <summary>
		/// For "key", searchObject must box an int, which is turned into the dictionary key string.
		/// The other two options scan the rows.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject) {
			TickerData data = new TickerData();
			switch (searchOption) {
			case "key": 
				data = GetDataAtKey((int)searchObject);
				break;
				
			case "id":
			case "display_target":
				data = GetData(searchOption, searchObject);
				break;
			default: 
				data = null;
				break;
			}
			return data;
		}
		
		/// <summary>
		/// Returns null both for an unknown option and when no row matches, never an empty array.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject) {
			TickerData[] datas;
			switch (searchOption) {
			case "id":
			case "display_target":
				datas = GetDatas(searchOption, searchObject);
				break;
			default :
				datas = null;
				break;
			}
			return datas;
		}
		
		/// <summary>
		/// A local copy is sorted, then the dictionary is rebuilt in that order.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption) {
			List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);
			// Only "id" reorders the entries. Any other option still clears the dictionary and
			// re-adds the entries in their current order.
			switch (sortOption) {
			case "id": 
				if (sortType == ServerDataPool.eSortType.DescendingOrder) {
					sortList.Sort(IdDescCompare);
				}  else {
					sortList.Sort(IdAsceCompare);
				}	
				break;
			}
			dictionary.Clear();
			foreach (KeyValuePair<string, AbstractData> pair in sortList) {
				dictionary.Add(pair.Key, pair.Value);
			}
		}
		
		private TickerData GetDataAtKey(int key) {
			return (TickerData)dictionary[key.ToString()];
		}
		
		/// <summary>
		/// When nothing matches, or the dictionary is empty, this returns null.
		/// </summary>
		private TickerData GetData(string searchOption, object searchObject) {
			TickerData data = new TickerData();
			foreach (KeyValuePair<string, AbstractData> pair in dictionary) {
				data = (TickerData)pair.Value;
				if (data.IsMatch(searchOption, searchObject)) {
					return data;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Collects the matching rows in scan order and returns null when nothing matched.
		/// </summary>
		private TickerData[] GetDatas(string searchOption, object searchObject) {
			TickerData[] datas = new TickerData[1];
			int idx = 0;
			bool is_match = false;
			foreach (KeyValuePair<string, AbstractData> pair in dictionary) {
				if (((TickerData)pair.Value).IsMatch(searchOption, searchObject)) {
					is_match = true;
					if (datas.Length <= idx+1) {
						Array.Resize<TickerData>(ref datas, idx + 1);
					}
					datas[idx] = (TickerData)pair.Value;
					idx++;
				}
			}
			if (!is_match) {
				return null;
			}
			return datas;
		}
		
		/// <summary>
		/// Compares by subtraction. A positive result puts arg1 after arg2, so larger ids come
		/// first here. IdAsceCompare swaps the operands to sort ascending.
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2) {
			return ((TickerData)arg2.Value).id - ((TickerData)arg1.Value).id;
		}
		
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2) {
			return ((TickerData)arg1.Value).id - ((TickerData)arg2.Value).id;
		}
	}
}
