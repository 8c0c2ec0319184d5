/*
 * Holds constant rows in the inherited dictionary, keyed by their key string. Search handles only
 * the "key" option, which indexes the dictionary directly, and SearchAll returns null for every
 * option. Sort rebuilds the dictionary in key order through a copied list.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
	public class ConstantMasterList : AbstractList
	{
		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		public override AbstractData Search(string searchOption, object searchObject)
		{
			ConstantMasterData constantMasterData = new ConstantMasterData();
			switch (searchOption)
			{
			// The boxed object is cast to int and its decimal text is used as the dictionary key.
			// A boxed string here throws InvalidCastException.
			case "key":
				constantMasterData = this.GetDataAtKey((int)searchObject);
				break;
			default:
				constantMasterData = null;
				break;
			}
			return constantMasterData;
		}

		/// <summary>
		/// Returns null for every option without scanning any rows.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
            return null;
		}

		/// <summary>
		/// Sorts by key string, even though the option is named "id", and writes the order back.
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

		private ConstantMasterData GetDataAtKey(int key)
		{
			return this.dictionary[key.ToString()] as ConstantMasterData;
		}

		private ConstantMasterData GetData(string searchOption, object searchObject)
		{
			ConstantMasterData result = new ConstantMasterData();
			foreach (var current in this.dictionary)
			{
				result = (current.Value as ConstantMasterData);
				if (result.IsMatch(searchOption, searchObject))
				{
					break;
				}
			}
			return result;
		}

		private ConstantMasterData[] GetDatas(string searchOption, object searchObject)
		{
			ConstantMasterData[] array = new ConstantMasterData[1];
			int count = 0;
            foreach (var current in this.dictionary)
            {
				if ((current.Value as ConstantMasterData).IsMatch(searchOption, searchObject))
				{
					// The buffer starts with one slot and grows to count + 1 before each write, so
					// two matches give a two-slot array.
					if (array.Length <= count + 1)
					{
						Array.Resize<ConstantMasterData>(ref array, count + 1);
					}
					array[count] = (current.Value as ConstantMasterData);
					count++;
				}
			}
			return array;
		}

		/// <summary>
		/// string.CompareTo compares with the current culture, so the order can differ from a plain
		/// ordinal sort. The descending form swaps the operands, placing "beta" before "alpha".
		/// </summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((ConstantMasterData)arg2.Value).key.CompareTo(((ConstantMasterData)arg1.Value).key);
		}

		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((ConstantMasterData)arg1.Value).key.CompareTo(((ConstantMasterData)arg2.Value).key);
		}
	}
}
