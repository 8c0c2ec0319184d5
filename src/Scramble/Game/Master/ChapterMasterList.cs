/*
 * Keeps chapter master rows in the inherited string-keyed dictionary for lookup by key, id or
 * area. Search returns one row and SearchAll collects every row whose IsMatch accepts the option.
 * Sort reorders the dictionary by id through a copied list that is written back. SetData only
 * forwards to the base class.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;
namespace Scramble.Game.Master
{
	public class ChapterMasterList : AbstractList
	{
		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// "key" throws for a missing id. The "id" and "area_id" options return null when nothing
		/// matches.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			ChapterMasterData chapterMasterData = new ChapterMasterData();
			switch (searchOption)
			{
			case "key":
				chapterMasterData = this.GetDataAtKey((int)searchObject);
				break;
			case "id":
			case "area_id":
				chapterMasterData = this.GetData(searchOption, searchObject);
				break;
			default:
				chapterMasterData = null;
				break;
			}
			return chapterMasterData;
		}

		/// <summary>
		/// Unrecognised options return null. "id" and "area_id" always yield an array, which is
		/// empty when no row matches.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			ChapterMasterData[] result;
            switch (searchOption)
            {
                case "id":
                case "area_id":
                {
                    result = this.GetDatas(searchOption, searchObject);
                    return result;
                }
                default:
                result = null;
                    break;
            }
            return result;
		}

		/// <summary>
		/// Only the "id" option sorts, and any other option rewrites the entries in their existing
		/// order. The dictionary is cleared before the refill, so every row is re-added under its
		/// original key.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);
			switch (sortOption)
			{
			case "id":
				if (sortType == ServerDataPool.eSortType.DescendingOrder)
				{
					list.Sort(this.IdDescCompare);
				}
				else
				{
					list.Sort(this.IdAsceCompare);
				}
				break;
			}
			this.dictionary.Clear();
			foreach (KeyValuePair<string, AbstractData> pair in list)
			{
				this.dictionary.Add(pair.Key, pair.Value);
			}
		}

		private ChapterMasterData GetDataAtKey(int key)
		{
			return this.dictionary[key.ToString()] as ChapterMasterData;
		}

		/// <summary>
		/// Scans in enumeration order and returns the first row whose IsMatch is true.
		/// </summary>
		private ChapterMasterData GetData(string searchOption, object searchObject)
		{
			ChapterMasterData chapterMasterData = new ChapterMasterData();
            foreach (var current in this.dictionary)
            {
                chapterMasterData = (current.Value as ChapterMasterData);
				if (chapterMasterData.IsMatch(searchOption, searchObject))
				{
					return chapterMasterData;
				}
            }
			return null;
		}

		/// <summary>
		/// With no match, the result is an empty array, not null.
		/// </summary>
		private ChapterMasterData[] GetDatas(string searchOption, object searchObject)
		{
			ChapterMasterData[] array = new ChapterMasterData[0];
			int count = 0;
            foreach (var current in this.dictionary)
            {
                if ((current.Value as ChapterMasterData).IsMatch(searchOption, searchObject))
                {
                    // The array grows to count + 1 before each write, from 0 to 1 on the first
                    // match and 1 to 2 on the second, keeping its length equal to the number of
                    // matches.
                    if (array.Length <= count + 1)
                    {
                        Array.Resize<ChapterMasterData>(ref array, count + 1);
                    }
                    array[count] = (current.Value as ChapterMasterData);
                    count++;
                }
            }
			return array;
		}

		/// <summary>
		/// The id difference sets the order, with the operands reversed for descending. For ids 10
		/// and 4 the result is -6, so 10 comes first.
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((ChapterMasterData)arg2.Value).id - ((ChapterMasterData)arg1.Value).id;
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((ChapterMasterData)arg1.Value).id - ((ChapterMasterData)arg2.Value).id;
		}
	}
}
