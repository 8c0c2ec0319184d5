/*
 * Keeps the loaded TrophyUserData rows and answers ServerDataPool's keyed and filtered queries
 * over them. Search and SearchAll dispatch on an option string to private helpers that scan the
 * inherited dictionary and test each row with TrophyUserData.IsMatch, returning null for unknown
 * options. Sort rebuilds the dictionary from a sorted copy of its entries.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    public class TrophyUserList : AbstractList
    {	
		public TrophyUserList()
        {
        }
		
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        public override AbstractData Search(string searchOption, object searchObject)
        {
            TrophyUserData data = new TrophyUserData();
			switch (searchOption)
			{
				//キー検索（キーの型式はintとする）
				case "key":
                    // searchObject must be a boxed int, because each case unboxes it directly. The
                    // key is converted to a string to index the string-keyed dictionary.
                    data = GetTrophyUserDataAtKey((int)searchObject);
					break;
                case "id":
                    data = GetTrophyUserDataAtId((int)searchObject);
                    break;
                case "trophyId":
                    data = GetTrophyUserDataAtTrophyId((int)searchObject);
                    break;
                default:
                    data = null;
                    break;
            }
            return data;
        }

        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            TrophyUserData[] datas;
			switch (searchOption)
			{
                case "id":
                    datas = GetTrophyUserDatasAtId(searchObject);
                    break;
                case "isClearUp":
                    datas = GetTrophyUserDatasAtIsClearUp(searchObject);
                    break;
                case "categoryType":
                    datas = GetTrophyUserDatasAtCategoryType(searchObject);
                    break;
                default:
                    datas = null;
                    break;
            }
            return datas;
        }

        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            // Sorts a copy of the entries, and the sorted copy is stored back.
            var sortList = new List<KeyValuePair<string, AbstractData>>(this.dictionary);
            // Only the "id" option sorts; any other option leaves sortList in its copied order,
            // and the entries are re-added unchanged.
            switch (sortOption)
            {
                case "id":
                    if(sortType == ServerDataPool.eSortType.DescendingOrder)
                    {
                        sortList.Sort(IdDescCompare);
                    }
                    else
                    {
                        sortList.Sort(IdAsceCompare);
                    }
                    break;
            }
            this.dictionary.Clear();
            foreach (var pair in sortList)
            {
                this.dictionary.Add(pair.Key, pair.Value);
            }
        }

		private TrophyUserData GetTrophyUserDataAtKey(int key)
		{
			return (TrophyUserData)this.dictionary[key.ToString ()];
		}
		
		private TrophyUserData GetTrophyUserDataAtId(int id)
		{
            TrophyUserData data = new TrophyUserData();
            foreach (var pair in this.dictionary)
			{
                data = (TrophyUserData)pair.Value;
				// "id" matches the row's Index; the loop returns null when no row has it.
				if (data.IsMatch("id", id)) { return data; }
			}
			return null;
        }

        private TrophyUserData GetTrophyUserDataAtTrophyId(int trophyId)
        {
            TrophyUserData data = null;
            foreach (var pair in this.dictionary)
            {
                var row = (TrophyUserData)pair.Value;
                // Stops at the first row whose trophy_id matches, in dictionary enumeration order,
                // and gives null when none does.
                if (row.IsMatch("trophyId", trophyId)) { data = row; break; }
            }
            return data;
        }

        private TrophyUserData[] GetTrophyUserDatasAtId(object id)
		{
            // Starts empty, and each resize keeps the length at index + 1. With two
            // matches the result is [a, b], and with none it is an empty array.
            TrophyUserData[] data = new TrophyUserData[0];
            var index = 0;
            foreach (var pair in this.dictionary)
			{
                if (((TrophyUserData)pair.Value).IsMatch("id", id) == true)
				{
                    if (data.Length <= index + 1) { Array.Resize(ref data, index + 1); }
                    data[index] = (TrophyUserData)pair.Value;
					++index;
				}
            }
			return data;
		}

        /// <summary>
        /// Returns every row rather than a subset: the first pass collects rows whose isClear
        /// equals isClearUp, and the second collects the rest. Passing true with rows [done, open,
        /// done] gives [done, done, open]. isClearUp must be a boxed bool for the negation to work.
        /// </summary>
        private TrophyUserData[] GetTrophyUserDatasAtIsClearUp(object isClearUp)
        {
            TrophyUserData[] data = new TrophyUserData[0];
            var index = 0;
            foreach (var pair in this.dictionary)
            {
                if (((TrophyUserData)pair.Value).IsMatch("isClear", isClearUp) == true)
                {
                    if (data.Length <= index + 1) { Array.Resize(ref data, index + 1); }
                    data[index] = (TrophyUserData)pair.Value;
                    ++index;
                }
			}
            foreach (var pair in this.dictionary)
			{
                if (((TrophyUserData)pair.Value).IsMatch("isClear", !(bool)isClearUp) == true)
				{
                    if (data.Length <= index + 1) { Array.Resize(ref data, index + 1); }
                    data[index] = (TrophyUserData)pair.Value;
					++index;
				}
            }
            return data;
        }

        private TrophyUserData[] GetTrophyUserDatasAtCategoryType(object categoryType)
        {
            bool haveData = false;
            // Starting at length 1 lets the first match go in without a resize, and each later
            // match grows the array to index + 1, so the final length equals the match count.
            // haveData turns a no-match result into null rather than a one-slot array holding
            // null.
            TrophyUserData[] data = new TrophyUserData[1];
            var index = 0;
            foreach (var pair in this.dictionary)
            {
                if (((TrophyUserData)pair.Value).IsMatch("categoryType", categoryType) == true)
                {
                    haveData = true;
                    if (data.Length <= index + 1) { Array.Resize(ref data, index + 1); }
                    data[index] = (TrophyUserData)pair.Value;
                    ++index;
                }
            }
            if ( haveData == false ) return null;
            return data;
        }

        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Subtracting Index values gives the negative, zero or positive result that List.Sort
            // expects. The descending version swaps the operands, so Index 3 against 7 gives 4 and
            // 7 is placed first.
            return ((TrophyUserData)arg2.Value).Index - ((TrophyUserData)arg1.Value).Index;
        }

        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Index 3 against 7 gives -4, so 3 is placed first.
            return ((TrophyUserData)arg1.Value).Index - ((TrophyUserData)arg2.Value).Index;
        }
	}
}
