/*
 * Stores EnemiesMasterData rows in the base list's string-keyed dictionary and serves lookups
 * either by integer key or through the "user_quest_detail_history_id" option name. Lookups by
 * option scan every entry and ask each row's IsMatch, which for this data type returns false for
 * every option. When given that same option name, Sort reorders the shared dictionary by the rows'
 * id field, so later scans walk the entries in id order. Any option other than the handled ones
 * makes Search and SearchAll return null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	#region List
	public class EnemiesMasterList : AbstractList
	{
		public EnemiesMasterList()
		{
		}
		
		public override void SetData (AbstractData[] datas)
		{
			base.SetData (datas);
		}
		
		/// <summary>
		/// The entry type matches no field, so the "user_quest_detail_history_id" search returns
		/// null.
		/// </summary>
		public override AbstractData Search (string searchOption, object searchObject)
		{
			// Each branch overwrites this, so this default instance is never returned.
			EnemiesMasterData resultData = new EnemiesMasterData ();
			
			switch (searchOption) {
			case "key":
				// The boxed int is cast back and converted to the string form the rows are stored
				// under, so 12 becomes "12".
				resultData = GetDataAtKey((int)searchObject);
				break;
			case "user_quest_detail_history_id":
				resultData = GetData (searchOption, searchObject);
				break;
			default:
				resultData = null;
				break;
			}
			
			return resultData;
		}
		
		/// <summary>
		/// Because no entry ever matches, this returns an empty array.
		/// </summary>
		public override AbstractData[] SearchAll (string searchOption, object searchObject)
		{
			EnemiesMasterData[] resultDatas;
			
			switch (searchOption) {
			case "user_quest_detail_history_id":
				resultDatas = GetDatas (searchOption, searchObject);
				break;
			default:
				resultDatas = null;
				break;
			}
			
			return resultDatas;
		}
		
		public override void Sort (Scramble.Lib.Api.ServerDataPool.eSortType sortType, string sortOption)
		{
			// Sorts a local copy, then rebuilds the dictionary in that order.
			List<KeyValuePair<string, AbstractData>> tList = new List<KeyValuePair<string, AbstractData>> (dictionary);
			
			switch (sortOption) {
			case "user_quest_detail_history_id":
				if (sortType == Scramble.Lib.Api.ServerDataPool.eSortType.DescendingOrder) {
					tList.Sort (this.IdDescCompare);
				} else {
					tList.Sort (this.IdAsceCompare);
				}
				break;
			default:
				break;
			}
			
			// Clearing and re-adding happens for any option; when no sort ran, the entries go back
			// in the order they were copied.
			dictionary.Clear ();
			foreach (KeyValuePair<string, AbstractData> item in tList) {
				dictionary.Add (item.Key, item.Value);
			}
		}
		
		private EnemiesMasterData GetDataAtKey(int key)
		{
			return (EnemiesMasterData)dictionary [key.ToString ()];
		}
		
		private EnemiesMasterData GetData (string searchOption, object searchObject)
		{
			EnemiesMasterData resultData = new EnemiesMasterData ();
			
			foreach (KeyValuePair<string, AbstractData> item in dictionary) {
				resultData = (EnemiesMasterData)item.Value;
				if (resultData.IsMatch (searchOption, searchObject) == true) {
					return resultData;
				}
			}
			
			return null;
		}
		
		private EnemiesMasterData[] GetDatas (string searchOption, object searchObject)
		{
			// Capacity grows one match at a time from empty, so no match gives an empty array.
			EnemiesMasterData[] resultDatas = new EnemiesMasterData[0];
			int resultDataCounter = 0;
			
			foreach (KeyValuePair<string, AbstractData> item in dictionary) {
				if (((EnemiesMasterData)item.Value).IsMatch (searchOption, searchObject)) {
					// On a match, the first resize takes the length from 0 to 1, and each later
					// match adds one slot.
					if (resultDatas.Length <= (resultDataCounter + 1)) {
						Array.Resize(ref resultDatas, (resultDataCounter + 1));
					}
					resultDatas [resultDataCounter] = (EnemiesMasterData)item.Value;
					++resultDataCounter;
				}
			}
			
			return resultDatas;
		}

		#region Sort
		
		protected int IdDescCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Ids 4 and 9 give 9 - 4 = 5, so the row with id 9 sorts first.
			return ((EnemiesMasterData)arg2.Value).id - ((EnemiesMasterData)arg1.Value).id;
		}
		
		protected int IdAsceCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((EnemiesMasterData)arg1.Value).id - ((EnemiesMasterData)arg2.Value).id;
		}
		#endregion
	}
	#endregion
}
