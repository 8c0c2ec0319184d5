/*
 * Stores BgSoundSetData by PrimaryKey and answers searches: "key" indexes the dictionary directly,
 * while "id" and "set_id" scan every entry through IsMatch. Sort reorders entries by id by copying
 * them out, sorting the copy and re-adding them in that order.
 */
using Scramble.Lib.Api;
using UnityEngine;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
	public class BgSoundSetList : AbstractList
	{
		public BgSoundSetList() : base()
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
			BgSoundSetData ret = new BgSoundSetData();
			switch(searchOption) {
			// searchObject must be a boxed int; it is turned into the same string form as
			// PrimaryKey, so 12 looks up "12".
			case "key":
				ret = GetBgSoundSetDataAtKey((int)searchObject);
				break;
			case "id":
				ret = GetBgSoundSetData(searchOption,searchObject);
				break;
			default :
				ret = null;
				break;
			}
			return ret;
		}
		
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			BgSoundSetData[] ret;
			switch(searchOption) {
			// Both options share one scan, and IsMatch casts searchObject to int, so the value
			// must be a boxed int.
			case "id":
				ret = GetBgSoundSetDatas(searchOption,searchObject);
				break;
			case "set_id":
				ret = GetBgSoundSetDatas(searchOption,searchObject);
				break;
			default :
				ret = null;
				break;
			}
			
			return ret;
		}
		
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			// The entries are sorted as a copied list, and the dictionary is rebuilt in that order.
			List<KeyValuePair<string, AbstractData>> copy = new List<KeyValuePair<string, AbstractData>>(this.dictionary);
			// Options other than "id" leave the copy unsorted, but the dictionary is still cleared
			// and refilled with the same entries.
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
		
		private BgSoundSetData GetBgSoundSetDataAtKey(int key)
		{
			return (BgSoundSetData)this.dictionary[key.ToString()];
		}
		
		/// <summary>
		/// Linear scan that stops at the first match. If nothing matches, or the dictionary is
		/// empty, null is returned.
		/// </summary>
		private BgSoundSetData GetBgSoundSetData(string searchOption, object searchObject)
		{
			BgSoundSetData ret = new BgSoundSetData();
			foreach( var data in this.dictionary )	{
				ret = (BgSoundSetData)data.Value;
				if (ret.IsMatch(searchOption,searchObject))
				{
					return ret;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// The array starts with one slot, which the first match fills without growing; each later
		/// match adds one slot. Three matches give a three-slot array, and no match gives one slot
		/// holding null.
		/// </summary>
		private BgSoundSetData[] GetBgSoundSetDatas(string searchOption, object searchObject)
		{
			BgSoundSetData[] ret = new BgSoundSetData[1];
			
			int i = 0;
			foreach( var data in this.dictionary )	{
				BgSoundSetData sensei = (BgSoundSetData)data.Value;
				if (sensei.IsMatch(searchOption,searchObject))
				{				
					if (ret.Length <= i + 1)	{
						System.Array.Resize (ref ret, i + 1);
					}
					ret[i] = (BgSoundSetData)data.Value;
					++i;
				}
			}
			
			return ret;
		}
		
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Subtracting ids orders the pair: for ids 3 and 7 this returns 4, so 7 sorts ahead of
			// 3; IdAsceCompare returns -4 and puts 3 first.
			return ((BgSoundSetData)arg2.Value).id - ((BgSoundSetData)arg1.Value).id;
		}
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((BgSoundSetData)arg1.Value).id - ((BgSoundSetData)arg2.Value).id;
		}
	}
}
