/*
 * Keeps full chapter master rows in the inherited string-keyed dictionary and answers lookups
 * against them. Search either indexes the dictionary by key or scans rows with each row's IsMatch,
 * and SearchAll gathers every match into an array. Sort clears and refills the dictionary in id
 * order for code that later enumerates it. SetData simply forwards to the base class.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;
namespace Scramble.Game.Master
{
	public class ChapterMasterAllList : AbstractList
	{
		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		public override AbstractData Search(string searchOption, object searchObject)
		{
			ChapterMasterAllData chapterMasterAllData = new ChapterMasterAllData();
			switch (searchOption)
			{
			// "key" takes a boxed int and indexes the dictionary by its decimal text instead of
			// scanning.
			case "key":
				chapterMasterAllData = this.GetDataAtKey((int)searchObject);
				break;
			case "id":
			case "area_id":
				// When nothing matches, null is returned.
				chapterMasterAllData = this.GetData(searchOption, searchObject);
				break;
			default:
				chapterMasterAllData = null;
				break;
			}
			return chapterMasterAllData;
		}

		/// <summary>
		/// Only "id" and "area_id" are scanned. Any other option returns null, while a known option
		/// with no match returns an empty array.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			ChapterMasterAllData[] result;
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
		/// The sort is applied to a local copy of the entries, and the dictionary is rebuilt in
		/// that order.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);
			// Sort options other than "id" leave the copy unsorted, so the dictionary is cleared
			// and refilled in its current order.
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
			foreach (KeyValuePair<string, AbstractData> current in list)
			{
				this.dictionary.Add(current.Key, current.Value);
			}
		}

		private ChapterMasterAllData GetDataAtKey(int key)
		{
			return this.dictionary[key.ToString()] as ChapterMasterAllData;
		}

		/// <summary>
		/// Returns the first row in enumeration order whose IsMatch is true. The instance created
		/// before the loop is never returned.
		/// </summary>
		private ChapterMasterAllData GetData(string searchOption, object searchObject)
		{
			ChapterMasterAllData chapterMasterAllData = new ChapterMasterAllData();
            foreach (var current in this.dictionary)
            {
                chapterMasterAllData = (current.Value as ChapterMasterAllData);
				if (chapterMasterAllData.IsMatch(searchOption, searchObject))
				{
					return chapterMasterAllData;
				}
            }
			return null;
		}

		/// <summary>
		/// Never returns null. With no match, the result is an empty array.
		/// </summary>
		private ChapterMasterAllData[] GetDatas(string searchOption, object searchObject)
		{
			ChapterMasterAllData[] array = new ChapterMasterAllData[0];
			int count = 0;
            foreach (var current in this.dictionary)
            {
                if ((current.Value as ChapterMasterAllData).IsMatch(searchOption, searchObject))
                {
                    // The array starts empty and grows to count + 1 before each write. The first
                    // match grows it from 0 to 1 and the second from 1 to 2, so its length equals
                    // the match count.
                    if (array.Length <= count + 1)
                    {
                        Array.Resize<ChapterMasterAllData>(ref array, count + 1);
                    }
                    array[count] = (current.Value as ChapterMasterAllData);
                    count++;
                }
            }
			return array;
		}

		/// <summary>
		/// Subtracting ids gives the sign List.Sort needs, and the descending form swaps the
		/// operands. For ids 3 and 7, IdAsceCompare returns -4 so 3 comes first, and IdDescCompare
		/// returns 4 so 7 comes first.
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((ChapterMasterAllData)arg2.Value).id - ((ChapterMasterAllData)arg1.Value).id;
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((ChapterMasterAllData)arg1.Value).id - ((ChapterMasterAllData)arg2.Value).id;
		}
	}
}
