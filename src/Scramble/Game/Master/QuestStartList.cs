/*
 * Stores QuestStartData records in the inherited dictionary and answers searches and sorts on them
 * by option name. SetData only forwards to the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class QuestStartList : AbstractList
	{

		//================================================================================

		public QuestStartList():base()
		{
		}

		public override void 	SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		public override AbstractData Search(string searchOption, System.Object searchObject)
		{
			QuestStartData result = new QuestStartData();
			switch(searchOption)
			{
				// Casts searchObject to int and indexes the dictionary by its decimal text, so the
				// key must already be present.
				case "key":
					result = GetDataAtKey((int)searchObject);
					break;
				case "user_quest_detail_history_id":
					result = GetData(searchOption, searchObject);
					break;
				// An unknown option gives null, not the placeholder created above.
				default:
					result = null;
					break;
			}

			return result;
		}

		public override AbstractData[] SearchAll(string searchOption, System.Object searchObject)
		{
			QuestStartData[] result;

			switch(searchOption)
			{
				case "user_quest_detail_history_id":
					result = GetDatas(searchOption, searchObject);
					break;
				default:
					result = null;
					break;
			}

			return result;
		}

		/// <summary>
		/// Sorting happens on a copy of the dictionary entries, and the dictionary is then rebuilt
		/// in that order.
		/// </summary>
		public override void 	Sort( ServerDataPool.eSortType sortType, string sortOption )
		{
			List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string,AbstractData>>();
			sortList = new List<KeyValuePair<string,AbstractData>>(dictionary);

			switch(sortOption)
			{
				// Only this option reorders the entries. Any other option still clears the
				// dictionary and re-adds the entries in the order they were copied.
				case "user_quest_detail_history_id":
					if(sortType == ServerDataPool.eSortType.DescendingOrder)
						sortList.Sort(IdDescCompare);
					else
						sortList.Sort(IdAsceCompare);
					break;
				default:
					break;
			}
			dictionary.Clear();
			foreach(KeyValuePair<string, AbstractData> item in sortList)
			{
				dictionary.Add(item.Key, item.Value);
			}
		}

		private QuestStartData GetDataAtKey(int key)
		{
			return (QuestStartData)dictionary[key.ToString()];
		}

		/// <summary>
		/// When nothing matches, this returns null.
		/// </summary>
		private QuestStartData GetData(string searchOption, System.Object searchObject)
		{
			// The placeholder is overwritten on the first pass of the loop; an empty dictionary
			// never enters the loop.
			QuestStartData result = new QuestStartData();
			foreach(KeyValuePair<string, AbstractData> item in dictionary)
			{
				result = (QuestStartData)item.Value;
				if(result.IsMatch(searchOption, searchObject)) return result;
			}
			return null;
		}

		/// <summary>
		/// Returns an empty array when nothing matches. Otherwise the array grows as needed,
		/// so k matches give an array of length k.
		/// </summary>
		private QuestStartData[] GetDatas(string searchOption, System.Object searchObject)
		{
			QuestStartData[] result = new QuestStartData[0];
			int i = 0;

			foreach(KeyValuePair<string, AbstractData> item in dictionary)
			{
				if(((QuestStartData)item.Value).IsMatch(searchOption, searchObject))
				{
					// Each match grows the array to i + 1. A third match, for example, turns
					// length 2 into 3 before result[2] is written.
					if(result.Length <= i + 1) System.Array.Resize(ref result, i + 1);
					result[i] = (QuestStartData)item.Value;
					i++;
				}
			}
			return result;
		}

		/// <summary>
		/// Subtracting arg1 from arg2 puts larger ids first: for ids 5 and 9 it returns 4, so 5
		/// sorts after 9. IdAsceCompare is the mirror image.
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((QuestStartData)arg2.Value).user_quest_detail_history_id - ((QuestStartData)arg1.Value).user_quest_detail_history_id;
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((QuestStartData)arg1.Value).user_quest_detail_history_id - ((QuestStartData)arg2.Value).user_quest_detail_history_id;
		}
	}
}
