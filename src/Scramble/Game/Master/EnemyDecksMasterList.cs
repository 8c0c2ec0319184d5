/*
 * Holds EnemyDecksMasterData rows in the base list's string-keyed dictionary and answers lookups
 * by integer key or by "set_id". For "set_id", each row's IsMatch compares its own set_id with the
 * given boxed int. SearchAll gathers every deck in a set, and
 * EnemyDecksMasterData.GetMasterFromSetID then picks one of them at random with Random.Range over
 * the array length. Sort reorders the shared dictionary by GetID when the option name matches; any
 * other option keeps the copied order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	#region List
	public class EnemyDecksMasterList : AbstractList
	{
		public EnemyDecksMasterList()
		{
		}
		
		public override void SetData (AbstractData[] datas)
		{
			base.SetData (datas);
		}
		
		/// <summary>
		/// A "set_id" search returns the first matching deck, or null when none match.
		/// </summary>
		public override AbstractData Search (string searchOption, object searchObject)
		{
			EnemyDecksMasterData resultData = new EnemyDecksMasterData ();
			
			switch (searchOption) {
			case "key":
				// The int is converted to the string key the rows are stored under, so key 3 reads
				// the row stored under "3".
				resultData = GetDataAtKey((int)searchObject);
				break;
			case "set_id":
				resultData = GetData (searchOption, searchObject);
				break;
			default:
				resultData = null;
				break;
			}
			
			return resultData;
		}
		
		public override AbstractData[] SearchAll (string searchOption, object searchObject)
		{
			EnemyDecksMasterData[] resultDatas;
			
			switch (searchOption) {
			case "set_id":
				// The value must be a boxed int, because the row's IsMatch casts it with (int).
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
			// A local copy is sorted, only for this option name, which decks do not carry as a
			// field, and the dictionary is rebuilt in that order.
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
			
			dictionary.Clear ();
			foreach (KeyValuePair<string, AbstractData> item in tList) {
				dictionary.Add (item.Key, item.Value);
			}
		}
		
		private EnemyDecksMasterData GetDataAtKey(int key)
		{
			return (EnemyDecksMasterData)dictionary [key.ToString ()];
		}
		
		private EnemyDecksMasterData GetData (string searchOption, object searchObject)
		{
			// Only a match found by the loop replaces this null, and the break keeps the earliest
			// match in dictionary order.
			EnemyDecksMasterData resultData = null;
			
			foreach (KeyValuePair<string, AbstractData> item in dictionary) {
				if (((EnemyDecksMasterData)item.Value).IsMatch (searchOption, searchObject) == true) {
					resultData = (EnemyDecksMasterData)item.Value;
					break;
				}
			}
			
			return resultData;
		}
		
		private EnemyDecksMasterData[] GetDatas (string searchOption, object searchObject)
		{
			// Arrays grow to the running match count with no empty slot; with no match the result
			// is one null slot.
			EnemyDecksMasterData[] resultDatas = new EnemyDecksMasterData[1];
			int resultDataCounter = 0;
			
			foreach (KeyValuePair<string, AbstractData> item in dictionary) {
				if (((EnemyDecksMasterData)item.Value).IsMatch (searchOption, searchObject)) {
					// Traced: one match keeps the length at 1, a second match resizes it to 2, and
					// a third resizes it to 3.
					if (resultDatas.Length <= (resultDataCounter + 1)) {
						Array.Resize(ref resultDatas, (resultDataCounter + 1));
					}
					resultDatas [resultDataCounter] = (EnemyDecksMasterData)item.Value;
					++resultDataCounter;
				}
			}
			
			// For a set with no decks, GetMasterFromSetID calls Random.Range(0, 1), which gives 0,
			// so it returns this null slot.
			return resultDatas;
		}

		
		#region Sort
		protected int IdDescCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// GetID returns the private id; ids 2 and 6 give 4, which places id 6 first in
			// descending order.
			return ((EnemyDecksMasterData)arg2.Value).GetID() - ((EnemyDecksMasterData)arg1.Value).GetID();
		}
		
		protected int IdAsceCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((EnemyDecksMasterData)arg1.Value).GetID() - ((EnemyDecksMasterData)arg2.Value).GetID();
		}
		#endregion
	}
	#endregion
}
