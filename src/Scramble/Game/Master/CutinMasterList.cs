/*
 * Holds CutinMasterData entries in the base list's string-keyed dictionary and answers lookups by
 * integer key or by "id", and it can reorder the entries by id. Search and SearchAll choose their
 * path from the option name and return null for any option they do not handle. The "id" paths scan
 * the dictionary and leave the matching to each entry's IsMatch. Sort rebuilds the shared
 * dictionary, and later scans such as GetData and GetDatas walk that rebuilt dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	#region List
	public class CutinMasterList : AbstractList
	{
		public CutinMasterList()
		{
		}

		public override void SetData (AbstractData[] datas)
		{
			base.SetData (datas);
		}

		public override AbstractData Search (string searchOption, object searchObject)
		{
			// Every branch replaces this placeholder instance, so an unknown option returns null
			// rather than an empty entry.
			CutinMasterData resultData = new CutinMasterData ();

			switch (searchOption) {
			case "key":
				// searchObject must be a boxed int; it is turned back into the dictionary's string
				// key, so key 5 reads the entry stored under "5".
				resultData = GetDataAtKey((int)searchObject);
				break;
			case "id":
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
			CutinMasterData[] resultDatas;

			switch (searchOption) {
			case "id":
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
			// Sorts a copy of the dictionary pairs, then rebuilds the dictionary in that order.
			List<KeyValuePair<string, AbstractData>> tList = new List<KeyValuePair<string, AbstractData>> (dictionary);

			switch (sortOption) {
			case "id":
				if (sortType == Scramble.Lib.Api.ServerDataPool.eSortType.DescendingOrder) {
					tList.Sort (this.IdDescCompare);
				} else {
					tList.Sort (this.IdAsceCompare);
				}
				break;
			default:
				break;
			}

			// This runs for every option, so an unrecognised option still clears the dictionary
			// and re-adds the entries in their copied order.
			dictionary.Clear ();
			foreach (KeyValuePair<string, AbstractData> item in tList) {
				dictionary.Add (item.Key, item.Value);
			}
		}

		private CutinMasterData GetDataAtKey(int key)
		{
			return (CutinMasterData)dictionary [key.ToString ()];
		}

		private CutinMasterData GetData (string searchOption, object searchObject)
		{
			// If nothing matches, null is returned.
			CutinMasterData resultData = new CutinMasterData ();
			
			foreach (KeyValuePair<string, AbstractData> item in dictionary) {
				resultData = (CutinMasterData)item.Value;
				if (resultData.IsMatch (searchOption, searchObject) == true) {
					return resultData;
				}
			}
			
			return null;
		}

		private CutinMasterData[] GetDatas (string searchOption, object searchObject)
		{
			CutinMasterData[] resultDatas = new CutinMasterData[1];
			int resultDataCounter = 0;
			
			foreach (KeyValuePair<string, AbstractData> item in dictionary) {
				if (((CutinMasterData)item.Value).IsMatch (searchOption, searchObject)) {
					// Traced: the first match leaves the length at 1 and the second resizes it to
					// 2, so after any match the array length equals the match count.
					if (resultDatas.Length <= (resultDataCounter + 1)) {
						Array.Resize(ref resultDatas, (resultDataCounter + 1));
					}
					resultDatas [resultDataCounter] = (CutinMasterData)item.Value;
					++resultDataCounter;
				}
			}
			
			if (resultDataCounter == 0) {
				return new CutinMasterData[0];
			}
			
			return resultDatas;
		}

		#region Sort

		protected int IdDescCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((CutinMasterData)arg2.Value).id - ((CutinMasterData)arg1.Value).id;
		}

		protected int IdAsceCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// The subtraction gives the sign that List.Sort needs: ids 3 and 7 give -4, so id 3
			// comes first.
			return ((CutinMasterData)arg1.Value).id - ((CutinMasterData)arg2.Value).id;
		}
		#endregion
	}
	#endregion
}
