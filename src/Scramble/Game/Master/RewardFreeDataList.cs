/*
 * Keeps TreasureBoxData records in the string-keyed dictionary inherited from AbstractList, which
 * SetData fills, and answers lookups on it. Search returns one record by dictionary key or by id.
 * SearchAll returns every id match, or the records regrouped by reward kind. Sort rewrites the
 * dictionary so that later scans meet the records in id order. Every path casts stored values to
 * TreasureBoxData, so another AbstractData subtype throws InvalidCastException when it is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    public class RewardFreeDataList : AbstractList
    {
        public RewardFreeDataList() { }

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
            // Both options unbox searchObject as int, so a boxed long or a string throws
            // InvalidCastException. "key" throws KeyNotFoundException when the key is absent,
            // while "id" returns null. Any other option returns null.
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

            // An unknown option yields null, while "id" with no match yields an empty array, so
            // callers must handle both.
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

        /// <summary>
        /// Only "id" changes the order, ascending unless DescendingOrder is asked for. Any other
        /// option still clears the dictionary and re-adds the same pairs in their old order.
        /// List.Sort is not stable, so records with equal id may swap.
        /// </summary>
        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            // The sort runs on a copy of the pairs, and the dictionary is rebuilt in that order.
            List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);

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
                break;
            default:
                break;
            }
            // Clearing and re-adding is how the sorted order is stored back. The list copy keeps
            // every pair alive across the Clear, so none are lost.
            this.dictionary.Clear();
            foreach (KeyValuePair<string, AbstractData> pair in list)
            {
                this.dictionary.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// キーに合致するマスター取得
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private TreasureBoxData GetTreasureBoxDataAtKey(int key)
        {
            // This is a direct indexer lookup: key 5 reads entry "5". A missing key throws
            // KeyNotFoundException rather than returning null.
            return (TreasureBoxData)this.dictionary[key.ToString()];
        }

        private TreasureBoxData GetTreasureBoxDataAtId(int id)
        {
            // If nothing matches, or the dictionary is empty, the result is null.
            TreasureBoxData result = null;
            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                // The first record in enumeration order that matches wins; later records with the
                // same id are ignored.
                if (((TreasureBoxData)pair.Value).IsMatch("id", id))
                {
                    result = (TreasureBoxData)pair.Value;
                    break;
                }
            }

            return result;
        }

        private TreasureBoxData[] GetTreasureBoxDatasAtId(object id)
        {
            // The array starts empty, so with no match the caller gets an empty array.
            TreasureBoxData[] result = new TreasureBoxData[0];
            int count = 0;

            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                if (((TreasureBoxData)pair.Value).IsMatch("id", id))
                {
                    // This test holds on every match, so the array grows by exactly one each time.
                    // The first match resizes 0 to 1 and fills slot 0, and the second resizes 1 to
                    // 2 and fills slot 1, so the final length equals the match count.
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
            // Eight passes over the dictionary group the records by kind in a fixed order:
            // material card, unit card, equipment, item, vermillion stone, gold, battle point,
            // event point. Within a group, records keep dictionary order.
            List<TreasureBoxData> result = new List<TreasureBoxData>();

            foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
            {
                // A record that matches several kinds is added once per matching pass, and a
                // record that matches none is left out of the result.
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
            // Subtracting ids gives the sign that List.Sort needs: ids 3 and 7 give 7 - 3 = 4, so
            // 7 is placed before 3.
            return ((TreasureBoxData)arg2.Value).id - ((TreasureBoxData)arg1.Value).id;
        }

        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // This is the reverse of the above: ids 3 and 7 give -4, so 3 comes first.
            return ((TreasureBoxData)arg1.Value).id - ((TreasureBoxData)arg2.Value).id;
        }

    }   // EOC
}
