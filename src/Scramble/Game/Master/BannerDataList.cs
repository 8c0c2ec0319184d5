/*
 * Searches and sorts the inherited dictionary of banner records. Search returns the first record
 * whose IsMatch accepts the option and object, and SearchAll returns every such record. Sort
 * copies the entries into a list and orders them by priority when asked. It then empties the
 * dictionary and re-adds the entries in list order, so later enumeration follows the sort.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master {
    public class BannerDataList : AbstractList {
        /// <summary>
        /// Checks records in the order the dictionary enumerates them and returns null when none
        /// match.
        /// </summary>
        public override AbstractData Search(string searchOption, object searchObject) {
            foreach(KeyValuePair<string, AbstractData> pair in dictionary){
                if(pair.Value.IsMatch(searchOption, searchObject)){
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an empty array, never null, when nothing matches.
        /// </summary>
        public override AbstractData[] SearchAll(string searchOption, object searchObject){
            List<AbstractData> resultList = new List<AbstractData>();
            
            foreach(KeyValuePair<string, AbstractData> pair in dictionary){
                if(pair.Value.IsMatch(searchOption, searchObject)){
                    resultList.Add(pair.Value);
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Any option other than "priority" leaves the copy in its original order, but the
        /// dictionary is still cleared and refilled. List.Sort is not stable, so records with equal
        /// priority may change places.
        /// </summary>
        public override void Sort(ServerDataPool.eSortType sortType, string sortOption) {
            List<KeyValuePair<string, AbstractData>> arrayList =
                new List<KeyValuePair<string, AbstractData>>(dictionary);
            // 状態に応じたソート処理
            switch (sortOption) {
                // 優先度
                case "priority":
                    if (sortType == ServerDataPool.eSortType.DescendingOrder) {
                        arrayList.Sort(PriorityDescCompare);
                    } else {
                        arrayList.Sort(PriorityAsceCompare);
                    }
                    break;

                default:
                    break;
            }
            // The entries are re-added under the same keys, so the old entries must be removed
            // first.
            dictionary.Clear();

            // ソートされたリストで更新する
            for (int i = 0; i < arrayList.Count; i++) {
                dictionary.Add(arrayList[i].Key, arrayList[i].Value);
            }
        }

        /// <summary>
        /// Subtracts in reverse order. For priority 5 against 2, this gives 2 - 5 = -3, so 5 sorts
        /// first. A value that is not a BannerData makes the cast throw.
        /// </summary>
        private int PriorityDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2) {
            return ((BannerData)arg2.Value).priority - ((BannerData)arg1.Value).priority;
        }

        private int PriorityAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2){
            return ((BannerData)arg1.Value).priority - ((BannerData)arg2.Value).priority;
        }
    }
}
