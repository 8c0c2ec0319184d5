/*
 * Holds attack range records, each with eight numbered slots of a range type plus an x and y
 * offset and length. AttackRangeMasterList is the pool list for this type: it answers lookups by
 * dictionary key or by id through a linear scan, and can reorder its entries by id. Unlike the
 * area records, IsMatch here compares id as an int, not as the primary key string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class AttackRangeMasterData : AbstractData
	{
		[SerializeField]
		public int		id;

		/// <summary>
		/// Slot 1 of eight; each slot groups a range type with its x and y offset and its x and y
		/// length, and slots 2 through 8 repeat the same layout.
		/// </summary>
		[SerializeField]
		public int		range_type1;
		[SerializeField]
		public float	x_offset1;
		[SerializeField]
		public float	y_offset1;
		[SerializeField]
		public float	x_length1;
		[SerializeField]
		public float	y_length1;
		[SerializeField]
		public int		range_type2;
		[SerializeField]
		public float	x_offset2;
		[SerializeField]
		public float	y_offset2;
		[SerializeField]
		public float	x_length2;
		[SerializeField]
		public float	y_length2;
		[SerializeField]
		public int		range_type3;
		[SerializeField]
		public float	x_offset3;
		[SerializeField]
		public float	y_offset3;
		[SerializeField]
		public float	x_length3;
		[SerializeField]
		public float	y_length3;
		[SerializeField]
		public int		range_type4;
		[SerializeField]
		public float	x_offset4;
		[SerializeField]
		public float	y_offset4;
		[SerializeField]
		public float	x_length4;
		[SerializeField]
		public float	y_length4;
		[SerializeField]
		public int		range_type5;
		[SerializeField]
		public float	x_offset5;
		[SerializeField]
		public float	y_offset5;
		[SerializeField]
		public float	x_length5;
		[SerializeField]
		public float	y_length5;
		[SerializeField]
		public int		range_type6;
		[SerializeField]
		public float	x_offset6;
		[SerializeField]
		public float	y_offset6;
		[SerializeField]
		public float	x_length6;
		[SerializeField]
		public float	y_length6;
		[SerializeField]
		public int		range_type7;
		[SerializeField]
		public float	x_offset7;
		[SerializeField]
		public float	y_offset7;
		[SerializeField]
		public float	x_length7;
		[SerializeField]
		public float	y_length7;
		[SerializeField]
		public int		range_type8;
		[SerializeField]
		public float	x_offset8;
		[SerializeField]
		public float	y_offset8;
		[SerializeField]
		public float	x_length8;
		[SerializeField]
		public float	y_length8;

		public AttackRangeMasterData() {
		}

        public override string PrimaryKey { get { return id.ToString(); } }
        
		/// <summary>
		/// Only "id" can match, and obj must be a boxed int; a string value throws
		/// InvalidCastException on unboxing, and any other key returns false.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool ret = false;
			switch( searchObject ) {
			case "id":
				ret = ((int)obj == this.id) ? true : false;
				break;
			default:
				break;
			}
			return ret;
		}		
	}
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//	データリスト
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public class AttackRangeMasterList : AbstractList
	{
		public AttackRangeMasterList() {}

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// "key" reads the entry stored under the int's string form, "id" scans for the first
		/// record with that id, and any other option yields null; both branches cast searchObject
		/// to int.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			AttackRangeMasterData data = new AttackRangeMasterData();
			
			switch (searchOption) {
			case "key":
				data = GetAttackRangeDataAtKey((int)searchObject);
				break;
			case "id":
				data = GetAttackRangeDataAtId((int)searchObject);
				break;
			default:
				data = null;
				break;
			}
			
			return data;
		}

		/// <summary>
		/// Only "id" is supported; any other option gives null, not an empty array.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			AttackRangeMasterData[] datas;
			switch (searchOption)
			{
			case "id":
				datas = GetAttackRangeDatasAtId(searchObject);
				break;
			default:
				datas = null;
				break;
			}
			
			return datas;
		}
		
		/// <summary>
		/// Rebuilds the dictionary in the sorted order.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			// Sorting works on a copy of the entries, because the dictionary is cleared before
			// being refilled from it; options other than "id" leave it untouched.
			List<KeyValuePair<string, AbstractData>> sortedList = new List<KeyValuePair<string, AbstractData>>(dictionary);
			switch (sortOption) {
			case "id":
				if (sortType == ServerDataPool.eSortType.DescendingOrder) {
					sortedList.Sort(IdDescCompare);
				} else {
					sortedList.Sort(IdAsceCompare);
				}
				dictionary.Clear();
				foreach (KeyValuePair<string, AbstractData> kv in sortedList) {
					dictionary.Add(kv.Key, kv.Value);
				}
				break;
				
			default:
				break;
			}
		}

		/// <summary>
		/// Entries are stored under string keys, so the int key is converted before the lookup.
		/// </summary>
		private AttackRangeMasterData GetAttackRangeDataAtKey(int key) { 
			return (AttackRangeMasterData)dictionary[key.ToString()];
		}

		/// <summary>
		/// When nothing matches, null is returned.
		/// </summary>
		private AttackRangeMasterData GetAttackRangeDataAtId(int id)
		{
			AttackRangeMasterData data = new AttackRangeMasterData();
			foreach (KeyValuePair<string, AbstractData> d in dictionary)
			{
				data = (AttackRangeMasterData)d.Value;
				if (data.IsMatch("id", id))
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// Starts empty and grows by one per match; with no match the result is an empty array.
		/// </summary>
		private AttackRangeMasterData[] GetAttackRangeDatasAtId(object id)
		{
			AttackRangeMasterData[] datas = new AttackRangeMasterData[0];
			int i = 0;
			foreach (KeyValuePair<string, AbstractData> d in dictionary)
			{
				AbstractData abstractData = d.Value;
				if (((AttackRangeMasterData)abstractData).IsMatch("id", id))
				{
					// The array is resized to exactly i + 1 before each write: the first match
					// grows it from 0 to 1, the second from 1 to 2.
					if (datas.Length <= i + 1)
					{
						System.Array.Resize(ref datas, i+1);
					}
					
					datas[i] = ((AttackRangeMasterData)abstractData);
					i++;
				}
			}
			return datas;
		}
		
        /// <summary>
        /// Returns the id difference with the arguments swapped: ids 4 and 9 give 9 - 4 = 5, a
        /// positive result that places 9 before 4.
        /// </summary>
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2) {
            return ((AttackRangeMasterData)arg2.Value).id - ((AttackRangeMasterData)arg1.Value).id;
        }
        
        /// <summary>
        /// Ascending counterpart: ids 4 and 9 give 4 - 9 = -5, placing 4 first.
        /// </summary>
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2) {
            return ((AttackRangeMasterData)arg1.Value).id - ((AttackRangeMasterData)arg2.Value).id;
        }
	}
}
