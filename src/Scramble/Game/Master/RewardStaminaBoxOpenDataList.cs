/*
 * Keeps TreasureBoxData records in the inherited string-keyed dictionary, which SetData fills.
 * Serves single lookups by key or id, every id match, a grouping by reward kind, and an id sort.
 * Search and SearchAll follow the same rules as RewardFreeDataList. Sort differs in that options
 * other than "id" leave the dictionary untouched. Stored values are cast to TreasureBoxData
 * throughout, so another AbstractData subtype throws InvalidCastException when it is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// Same lookup behaviour as RewardFreeDataList: records must be TreasureBoxData, and a missed
    /// id returns null.
    /// </summary>
    public class RewardStaminaBoxOpenDataList : AbstractList
    {
        public RewardStaminaBoxOpenDataList() { }

        /// <summary>
        /// マスターデータリストセット
        /// </summary>
        /// <param name="datas"></param>
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        /// <summary>
        /// マスターデータ検索
        /// </summary>
        /// <param name="searchOption"></param>
        /// <param name="searchObject"></param>
        /// <returns></returns>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            // searchObject is unboxed as int for both options. "key" throws KeyNotFoundException
            // for an absent key, "id" falls back to null, and other options return null.
            TreasureBoxData result = new TreasureBoxData();

            switch (searchOption)
            {
            case "key":
                result = this.GetTreasureBoxDataAtKey((int)searchObject);
                break;
            case "id":
                result = this.GetTreasureBoxDataAtId((int)searchObject);
                break;
            default:
                result = null;
                break;
            }
            return result;
        }

        /// <summary>
        /// マスターデータ検索
        /// </summary>
        /// <param name="searchOption"></param>
        /// <param name="searchObject"></param>
        /// <returns></returns>
        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            TreasureBoxData[] result = null;

            // An unknown option gives null, and "id" without a match gives an empty array.
            switch (searchOption)
            {
            case "id":
                result = this.GetTreasureBoxDatasAtId(searchObject);
                break;
            case "resultSort":
                result = this.GetTreasureBoxDataResultSort();
                break;
            default:
                result = null;
                break;
            }
            return result;
        }

        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            // The sort works on a local copy, which is then written back into the dictionary.
            List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);

            // Ascending is the default; only DescendingOrder reverses it. List.Sort is not stable,
            // so records with equal ids may swap places.
            switch (sortOption)
            {
            case "id":
                if (sortType == ServerDataPool.eSortType.DescendingOrder)
                {
                    list.Sort(IdDescCompare);
                }
                else
                {
                    list.Sort(IdAsceCompare);
                }
                // This is reached only for "id": the dictionary is emptied and refilled from the
                // sorted copy, which keeps every pair alive across the Clear.
                this.dictionary.Clear();
                foreach (KeyValuePair<string, AbstractData> pair in list)
                {
                    this.dictionary.Add(pair.Key, pair.Value);
                }
                break;
            // Other options return with the dictionary exactly as it was.
            default:
                break;
            }
        }

        /// <summary>
        /// キーに合致するマスター取得
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private TreasureBoxData GetTreasureBoxDataAtKey(int key)
        {
            // Key 5 reads entry "5"; an absent key throws KeyNotFoundException instead of
            // returning null.
            return (TreasureBoxData)this.dictionary[key.ToString()];
        }

        private TreasureBoxData GetTreasureBoxDataAtId(int id)
        {
            // On a miss this returns null.
            TreasureBoxData result = new TreasureBoxData();
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                // result is overwritten with each record before its test, so the return inside the
                // loop hands back the first match in enumeration order.
                result = (TreasureBoxData)pair.Value;
                if (result.IsMatch("id", id))
                {
                    return result;
                }
            }

            return null;
        }

        private TreasureBoxData[] GetTreasureBoxDatasAtId(object id)
        {
            // With no match the result is an empty array.
            TreasureBoxData[] result = new TreasureBoxData[0];
            int count = 0;

            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("id", id))
                {
                    // This test is true on every match, so the array grows by one each time: 0 to
                    // 1 for the first match and 1 to 2 for the second. It ends with a length equal
                    // to the match count.
                    if (result.Length <= (count + 1))
                    {
                        Array.Resize(ref result, count + 1);
                    }
                    result[count] = (TreasureBoxData)pair.Value;
                    count++;
                }
            }

            return result;
        }

        private TreasureBoxData[] GetTreasureBoxDataResultSort()
        {
            // Eight passes group the records by kind in a fixed order, from material card first to
            // event point last. Each group keeps dictionary order, so the result can only be as
            // ordered as the dictionary is after Sort.
            List<TreasureBoxData> result = new List<TreasureBoxData>();

            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                // A record that matches several kinds appears once per matching pass; a record
                // that matches none is left out.
                if (((TreasureBoxData)pair.Value).IsMatch("materialCard", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("unitCard", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("equipment", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("item", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("vermillionStone", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("gold", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("battlePoint", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("eventPoint", true))
                {
                    result.Add((TreasureBoxData)pair.Value);
                }
            }
            return result.ToArray();
        }

        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Ids 3 and 7 give 7 - 3 = 4, which places 7 first.
            return ((TreasureBoxData)arg2.Value).id - ((TreasureBoxData)arg1.Value).id;
        }

        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Ids 3 and 7 give 3 - 7 = -4, which places 3 first.
            return ((TreasureBoxData)arg1.Value).id - ((TreasureBoxData)arg2.Value).id;
        }

    }   // EOC
}
