/*
 * Stores BossDisplayMasterData by PrimaryKey. Search by "key" indexes the dictionary with the id's
 * text form, search by "id" scans entries through IsMatch, and SearchAll collects every match.
 * Sort reorders by id in either direction and leaves other options in their existing order.
 */
using Scramble.Lib.Api;
using UnityEngine;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
	public class BossDisplayMasterList : AbstractList
	{
		public BossDisplayMasterList() : base()
		{}

		public override void SetData(AbstractData[] datas)
		{
			base.SetData (datas);
		}

		public override void Remove(string[] primaryKeys)
		{
			base.Remove (primaryKeys);
		}

		public override AbstractData Search(string searchOption, object searchObject)
		{
			BossDisplayMasterData ret = new BossDisplayMasterData();
			switch(searchOption) {
			case "key":
				// searchObject must be a boxed int; its ToString form matches PrimaryKey, so 12
				// looks up "12".
				ret = GetBossDisplayMasterDataAtKey((int)searchObject);
				break;
			case "id":
				// IsMatch casts searchObject to int, so the id must be passed as a boxed int
				// rather than a string.
				ret = GetBossDisplayMasterData(searchOption,searchObject);
				break;
			default :
				ret = null;
				break;
			}
			return ret;
		}
		
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			BossDisplayMasterData[] ret;
			switch(searchOption) {
			case "id":
				ret = GetBossDisplayMasterDatas(searchOption,searchObject);
				break;
			default :
				ret = null;
				break;
			}
			
			return ret;
		}
		
		/// <summary>
		/// The entries are sorted as a copied list, and the dictionary is rebuilt in that order.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			List<KeyValuePair<string, AbstractData>> copy = new List<KeyValuePair<string, AbstractData>>(this.dictionary);
			// Any option other than "id" skips sorting, yet the clear and refill below still run
			// with the unchanged entries.
			switch(sortOption)
			{
			case "id":
				if (sortType == ServerDataPool.eSortType.DescendingOrder)
				{					
					copy.Sort(this.IdDescCompare);
				}
				else
				{					
					copy.Sort(this.IdAsceCompare);
				}
				break;

			default :
				break;
			}
			// ソートされたリストで更新する
			this.dictionary.Clear();
			foreach( var data in copy )	{
				this.dictionary.Add(data.Key, data.Value);
			}
		}
		
		private BossDisplayMasterData GetBossDisplayMasterDataAtKey(int key)
		{
			return (BossDisplayMasterData)this.dictionary[key.ToString()];
		}
		
		/// <summary>
		/// Stops at the first match. With no match it returns null.
		/// </summary>
		private BossDisplayMasterData GetBossDisplayMasterData(string searchOption, object searchObject)
		{
			BossDisplayMasterData ret = null;
			foreach( var data in this.dictionary )	{
				BossDisplayMasterData entry = (BossDisplayMasterData)data.Value;
				if (entry.IsMatch(searchOption,searchObject))
				{
					ret = entry;
					break;
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Grows the array as matches are found, starting empty. No match returns an empty array.
		/// </summary>
		private BossDisplayMasterData[] GetBossDisplayMasterDatas(string searchOption, object searchObject)
		{
			// Each match grows the array by exactly one slot: at the first match 0 <= 1 resizes it
			// to one slot, at the second 1 <= 2 resizes it to two, so n matches give n slots.
			BossDisplayMasterData[] ret = new BossDisplayMasterData[0];
			
			int i = 0;
			foreach( var data in this.dictionary )	{
				BossDisplayMasterData sensei = (BossDisplayMasterData)data.Value;
				if (sensei.IsMatch(searchOption,searchObject))
				{				
					if (ret.Length <= i + 1)	{
						System.Array.Resize (ref ret, i + 1);
					}
					ret[i] = (BossDisplayMasterData)data.Value;
					++i;
				}
			}
			
			return ret;
		}
		
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// The difference of the ids decides the order; with ids 3 and 7 it returns 7 - 3 = 4,
			// placing 7 before 3, while the ascending comparer returns -4.
			return ((BossDisplayMasterData)arg2.Value).id - ((BossDisplayMasterData)arg1.Value).id;
		}
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((BossDisplayMasterData)arg1.Value).id - ((BossDisplayMasterData)arg2.Value).id;
		}
	}
}
