/*
 * Keeps the loaded UltimateSpellMasterData rows and serves ServerDataPool's searches over them.
 * "key" reads the dictionary directly by the stringified key, "id" and "name" scan the rows
 * through UltimateSpellMasterData.IsMatch, and SearchAll supports only "id"; any other option
 * gives null. Sort reorders the stored entries by the id field.
 */
using System;
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
	public class UltimateSpellMasterList : AbstractList
    {	
		public UltimateSpellMasterList()
        {
        }
		
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        public override AbstractData Search(string searchOption, object searchObject)
        {
            UltimateSpellMasterData data = new UltimateSpellMasterData();
			switch (searchOption)
			{
				//キー検索（キーの型式はintとする）
				case "key":
                    // The cast requires a boxed int, and the key is turned into the string form
                    // that the dictionary is keyed by.
                    data = GetDataAtKey((int)searchObject);
					break;
                case "id":
                case "name":
                    // Both options share one scan, and the option string is passed through
                    // unchanged as the IsMatch key.
                    data = GetData(searchOption, searchObject);
                    break;
                default:
                    data = null;
                    break;
            }
            return data;
        }

        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            UltimateSpellMasterData[] datas;
			switch (searchOption)
			{
                case "id":
                    // A matching option with no hits gives an empty array, while an unknown option
                    // gives null.
                    datas = GetDatas(searchOption, searchObject);
                    break;
                default:
                    datas = null;
                    break;
            }
            return datas;
        }

        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            // The entries are copied out, sorted and re-added after Clear; options other than "id"
            // re-add them in their copied order.
            var sortList = new List<KeyValuePair<string, AbstractData>>(this.dictionary);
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

		private UltimateSpellMasterData GetDataAtKey(int key)
		{
			return (UltimateSpellMasterData)this.dictionary[key.ToString ()];
		}

        private UltimateSpellMasterData GetData( string searchOption, object searchObject )
        {
            UltimateSpellMasterData data = new UltimateSpellMasterData();
			// With no match, or with an empty list, null is returned.
			foreach (var pair in this.dictionary)
			{
                data = (UltimateSpellMasterData)pair.Value;
                if (data.IsMatch(searchOption, searchObject)) { return data; }
			}
			return null;
        }

        private UltimateSpellMasterData[] GetDatas( string searchOption, object searchObject )
		{
            // An empty result comes back as an empty array.
            UltimateSpellMasterData[] data = new UltimateSpellMasterData[0];
            var index = 0;
            foreach (var pair in this.dictionary)
			{
                if (((UltimateSpellMasterData)pair.Value).IsMatch(searchOption, searchObject) == true)
				{
                    // The array grows by one slot per match.
                    if (data.Length <= index + 1) { Array.Resize(ref data, index + 1); }
                    data[index] = (UltimateSpellMasterData)pair.Value;
					++index;
				}
            }
			return data;
		}

        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Subtracts id values, with the operands swapped for descending order, so ids 2 and 9
            // give 7 and 9 is placed first.
            return ((UltimateSpellMasterData)arg2.Value).id - ((UltimateSpellMasterData)arg1.Value).id;
        }

        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            return ((UltimateSpellMasterData)arg1.Value).id - ((UltimateSpellMasterData)arg2.Value).id;
        }
	}
}
