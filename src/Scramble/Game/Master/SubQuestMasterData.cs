/*
 * Holds one sub-quest master row as a serializable record, plus the list type that stores such
 * rows and finds them by key, id or cluster id. GetWithId fetches a row from the shared
 * ServerDataPool, and difficulty_enum reads the stored difficulty number through eDifficulty. The
 * list follows the same search and sort logic as the detail list: lookups scan the inherited
 * dictionary in its enumeration order, and Sort reorders it by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [Serializable]
    public class SubQuestMasterData : AbstractData
    {
        /// <summary>
        /// Its decimal string form is PrimaryKey, the same form GetWithId and GetDataAtKey use to
        /// look a row up.
        /// </summary>
        [SerializeField] public int id;
        [SerializeField] public int event_quest_cluster_id;
        [SerializeField] public int difficulty;
        [SerializeField] public int event_id;
        [SerializeField] public int previous_event_quest_id;
        [SerializeField] public int event_quest_detail_id;
        [SerializeField] public string order_text;
        [SerializeField] public string name;
        [SerializeField] public int display_index;
        [SerializeField] public string image_url;
        [SerializeField] public int wday;
        [SerializeField] public int user_group;
        [SerializeField] public string opened_time;
        [SerializeField] public string closed_time;
        [SerializeField] public int opened_at;
        [SerializeField] public int closed_at;
        [SerializeField] public string scenario_name;
        [SerializeField] public string epilogue_name;
        [SerializeField] public int deck_rule_type;
        [SerializeField] public int user_level_type;
        [SerializeField] public int user_level;
        [SerializeField] public int static_deck_group_id;
        [SerializeField] public StaticDeckData[] static_decks;

        /// <summary>
        /// Numbered from 1, so Normal is 1, Hard 2 and Extra 3, matching the stored difficulty
        /// values directly.
        /// </summary>
        public enum eDifficulty
        {
            Normal = 1,
            Hard,
            Extra,
        }

        /// <summary>
        /// A plain cast with no range check: a stored 0 or 4 yields an enum value with no declared
        /// name, not an error.
        /// </summary>
        public eDifficulty difficulty_enum
        {
            get { return (eDifficulty) difficulty; }
        }

        /// <summary>
        /// The id is passed as its decimal string, matching PrimaryKey; a result that is not a
        /// SubQuestMasterData becomes null through the as cast.
        /// </summary>
        public static SubQuestMasterData GetWithId(int id)
        {
            ServerDataPool server_data = ServerDataPool.Instance;
            SubQuestMasterData master = server_data.GetList(ServerDataPool.eDataType.SubQuestMasterData).Search(id.ToString()) as SubQuestMasterData;
            return master;
        }

        public override string PrimaryKey {
            get {
                return id.ToString();
            }
        }
        /// <summary>
        /// "id" casts obj to string and compares it with PrimaryKey, while "event_quest_cluster_id"
        /// unboxes it as int, so an argument of the wrong type throws InvalidCastException; other
        /// options never match.
        /// </summary>
        public override bool IsMatch (string searchObject, object obj)
        {
            switch(searchObject) {
                case "id":
                    return ((string)obj == PrimaryKey);
                case "event_quest_cluster_id":
                    return ((int)obj == event_quest_cluster_id);
                default:
                    return false;
            }
        }
    }

    public class SubQuestMasterList : AbstractList
    {
        public SubQuestMasterList()
        {
        }

        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        /// <summary>
        /// "key" needs a boxed int and reads the dictionary by its string form; "id" and
        /// "event_quest_cluster_id" return the first match or null; unknown options give null.
        /// </summary>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            SubQuestMasterData ret = new SubQuestMasterData();

            switch(searchOption) {
                case "key":
                    ret = GetDataAtKey((int)searchObject);
                    break;
                case "id":
                case "event_quest_cluster_id":
                    ret = GetData(searchOption, searchObject);
                    break;
                default :
                    ret = null;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// All rows of one cluster come back through "event_quest_cluster_id" in dictionary order;
        /// unsupported options return null, not an empty array.
        /// </summary>
        public override AbstractData[] SearchAll (string searchOption, object searchObject)
        {
            SubQuestMasterData[] ret = null;

            switch(searchOption) {
                case "id":
                case "event_quest_cluster_id":
                    ret = GetDatas(searchOption, searchObject);
                    break;
                default :
                    ret = null;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Sorts a copy of the pairs, then rebuilds the dictionary in that order.
        /// </summary>
        public override void Sort (ServerDataPool.eSortType sortType, string sortOption)
        {
            var sorted_dic = new List<KeyValuePair<string, AbstractData>>(dictionary);

            // Options other than "id" leave the copy unsorted, yet the dictionary is still rebuilt
            // from it.
            switch(sortOption) {
                case "id":
                    if (sortType == ServerDataPool.eSortType.DescendingOrder) {
                        sorted_dic.Sort(IdDescCompare);
                    } else {
                        sorted_dic.Sort(IdAsceCompare);
                    }
                    break;
            }
            // Every copied key is still present, so the dictionary has to be emptied before the
            // pairs go back in.
            dictionary.Clear();
            foreach (var pair in sorted_dic) {
                dictionary.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Turns the int key into the same string form that PrimaryKey produces.
        /// </summary>
        private SubQuestMasterData GetDataAtKey(int key)
        {
            return (SubQuestMasterData)dictionary[key.ToString()];
        }

        /// <summary>
        /// A miss or an empty dictionary returns null.
        /// </summary>
        private SubQuestMasterData GetData(string searchOption, object searchObject)
        {
            SubQuestMasterData ret = new SubQuestMasterData();

            // When several rows match, the first in enumeration order wins.
            foreach(var pair in dictionary) {
                ret = (SubQuestMasterData)pair.Value;
                if (ret.IsMatch(searchOption, searchObject)) {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// No match gives an empty array; each later match grows the array by
        /// one.
        /// </summary>
        private SubQuestMasterData[] GetDatas(string searchOption, object searchObject)
        {
            // 最大サイズを1で作成し、データが足りなくなったらサイズ+1で再確保
            SubQuestMasterData[] ret = new SubQuestMasterData[1];
            int index = 0;

            foreach(var pair in dictionary)
            {
                if( ((SubQuestMasterData)pair.Value).IsMatch(searchOption, searchObject) )
                {
                    // Arrayが空っぽでなくて、かつArrayのサイズが足りない場合
                    if( (ret.Length > 0) && (ret.Length <= (index+1)) )
                    {
                        // Keeps the length equal to the matches found so far: the first match
                        // leaves it at 1, the second grows it to 2.
                        Array.Resize(ref ret, (index+1));
                    }

                    ret[index] = (SubQuestMasterData)pair.Value;
                    index++;
                }
            }

            // With zero matches this shrinks the starting one-element array to length 0; otherwise
            // the length already equals index.
            Array.Resize(ref ret, index);
            return ret;
        }

        /// <summary>
        /// Larger ids sort first: ids 3 and 7 give 7 - 3 = 4, so 7 goes ahead.
        /// </summary>
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            return ((SubQuestMasterData)arg2.Value).id - ((SubQuestMasterData)arg1.Value).id;
        }

        /// <summary>
        /// Smaller ids sort first: ids 7 and 3 give 4, so 3 goes ahead.
        /// </summary>
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            return ((SubQuestMasterData)arg1.Value).id - ((SubQuestMasterData)arg2.Value).id;
        }
    }
}
