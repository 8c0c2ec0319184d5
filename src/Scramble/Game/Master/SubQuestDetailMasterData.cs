/*
 * Holds one row of sub-quest detail master data as a serializable record, plus a list type that
 * stores such rows and finds them by key, id or quest id. Rows come from the shared
 * ServerDataPool: GetMaster looks one up by its key, and GetQuestDetailData asks the pooled list
 * for every row of a quest and keeps the one with the wanted difficulty. The ten numbered wave id
 * and outbreak rate fields form slots that GetWaveID and GetWaveRate read by zero-based index and
 * that GetWaveCount tallies. The list's searches and its sort walk the inherited dictionary, so
 * results follow its enumeration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [Serializable]
    public class SubQuestDetailMasterData : AbstractData
    {
        /// <summary>
        /// Its decimal string form is PrimaryKey, and it is the same form GetDataAtKey uses to read
        /// the dictionary.
        /// </summary>
        [SerializeField] public int id;
        [SerializeField] public int quest_id;
        [SerializeField] public int previous_quest_detail_id;
        [SerializeField] public string help_sentence;
        [SerializeField] public int pickup_card_id;
        [SerializeField] public int boss_card_id;
        [SerializeField] public int difficulty;
        [SerializeField] public int consume_stamina;
        [SerializeField] public int quest_reward_id;
        [SerializeField] public int continuable;
        [SerializeField] public int game_time;
        [SerializeField] public int mana_twice_start_time;
        [SerializeField] public int enemy_level;
        /// <summary>
        /// First of ten pairs of rate and wave id fields; pair n is read through index n-1 by
        /// GetWaveRate and GetWaveID.
        /// </summary>
        [SerializeField] public int wave_outbreak_rate1;
        [SerializeField] public int wave_id1;
        [SerializeField] public int wave_outbreak_rate2;
        [SerializeField] public int wave_id2;
        [SerializeField] public int wave_outbreak_rate3;
        [SerializeField] public int wave_id3;
        [SerializeField] public int wave_outbreak_rate4;
        [SerializeField] public int wave_id4;
        [SerializeField] public int wave_outbreak_rate5;
        [SerializeField] public int wave_id5;
        [SerializeField] public int wave_outbreak_rate6;
        [SerializeField] public int wave_id6;
        [SerializeField] public int wave_outbreak_rate7;
        [SerializeField] public int wave_id7;
        [SerializeField] public int wave_outbreak_rate8;
        [SerializeField] public int wave_id8;
        [SerializeField] public int wave_outbreak_rate9;
        [SerializeField] public int wave_id9;
        [SerializeField] public int wave_outbreak_rate10;
        [SerializeField] public int wave_id10;
        [SerializeField] public int bg_sound_set_id;
        [SerializeField] public int clear_ticket_limit;
        [SerializeField] public int recommend_card_rarity;
        [SerializeField] public int recommend_card_level;
        [SerializeField] public int tip_id;

        public override string PrimaryKey {
            get {
                return id.ToString();
            }
        }
        /// <summary>
        /// The type of obj must fit the option: "id" casts it to string and compares it with
        /// PrimaryKey, so id 42 matches only "42", while "quest_id" unboxes it as int, which throws
        /// InvalidCastException for a string or any other boxed type. Any other option never
        /// matches.
        /// </summary>
        public override bool IsMatch (string searchObject, object obj)
        {
            switch(searchObject) {
                case "id":
                    return ((string)obj == PrimaryKey);
                case "quest_id":
                    return ((int)obj == quest_id);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Searches the pooled list with the key's decimal string, the form PrimaryKey produces; a
        /// result of another type becomes null through the as cast.
        /// </summary>
        public static SubQuestDetailMasterData GetMaster(int primaryKey)
        {
            SubQuestDetailMasterData master = null;
            SubQuestDetailMasterList data_list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SubQuestDetailMasterData) as SubQuestDetailMasterList;
            master = data_list.Search(primaryKey.ToString()) as SubQuestDetailMasterData;
            return master;
        }

        /// <summary>
        /// Maps a zero-based index to the numbered rate field, so index 2 returns
        /// wave_outbreak_rate3; any index outside 0 to 9 returns 0.
        /// </summary>
        public int GetWaveRate(int waveIndex)
        {
            switch (waveIndex)
            {
                case 0:
                    return wave_outbreak_rate1;
                case 1:
                    return wave_outbreak_rate2;
                case 2:
                    return wave_outbreak_rate3;
                case 3:
                    return wave_outbreak_rate4;
                case 4:
                    return wave_outbreak_rate5;
                case 5:
                    return wave_outbreak_rate6;
                case 6:
                    return wave_outbreak_rate7;
                case 7:
                    return wave_outbreak_rate8;
                case 8:
                    return wave_outbreak_rate9;
                case 9:
                    return wave_outbreak_rate10;

                default:
                    return 0;
            }
        }
        /// <summary>
        /// Counts the slots whose wave id is positive, wherever they sit: with wave_id1 = 5,
        /// wave_id2 = 0 and wave_id3 = 7 the result is 2 although index 1 is empty, so the count
        /// equals the range of used indexes only when no empty slot comes before a filled one.
        /// </summary>
        public int GetWaveCount()
        {
            int count = 0;
            count += (wave_id1 > 0) ? 1 : 0;
            count += (wave_id2 > 0) ? 1 : 0;
            count += (wave_id3 > 0) ? 1 : 0;
            count += (wave_id4 > 0) ? 1 : 0;
            count += (wave_id5 > 0) ? 1 : 0;
            count += (wave_id6 > 0) ? 1 : 0;
            count += (wave_id7 > 0) ? 1 : 0;
            count += (wave_id8 > 0) ? 1 : 0;
            count += (wave_id9 > 0) ? 1 : 0;
            count += (wave_id10 > 0) ? 1 : 0;
            return count;
        }
        /// <summary>
        /// Uses the same zero-based mapping as GetWaveRate; an out-of-range index returns 0, the
        /// same value as an empty slot, so a caller cannot tell the two apart.
        /// </summary>
        public int GetWaveID(int waveIndex)
        {
            switch (waveIndex)
            {
                case 0:
                    return wave_id1;
                case 1:
                    return wave_id2;
                case 2:
                    return wave_id3;
                case 3:
                    return wave_id4;
                case 4:
                    return wave_id5;
                case 5:
                    return wave_id6;
                case 6:
                    return wave_id7;
                case 7:
                    return wave_id8;
                case 8:
                    return wave_id9;
                case 9:
                    return wave_id10;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Pooled collection of detail rows, searched by the "key", "id" and "quest_id" options and
    /// sortable by id.
    /// </summary>
    public class SubQuestDetailMasterList : AbstractList
    {
        public SubQuestDetailMasterList()
        {
        }

        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        /// <summary>
        /// The "key" option needs a boxed int and reads the dictionary directly by its string form;
        /// "id" and "quest_id" return the first match found by a scan; any other option returns
        /// null.
        /// </summary>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            SubQuestDetailMasterData ret = new SubQuestDetailMasterData();

            switch(searchOption) {
                case "key":
                    ret = GetDataAtKey((int)searchObject);
                    break;
                case "id":
                case "quest_id":
                    ret = GetData(searchOption, searchObject);
                    break;
                default :
                    ret = null;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Returns every match for "id" or "quest_id" in dictionary order, as an array that is
        /// empty when nothing matches; any other option gives null, not an empty array.
        /// </summary>
        public override AbstractData[] SearchAll (string searchOption, object searchObject)
        {
            SubQuestDetailMasterData[] ret = null;

            switch(searchOption) {
                case "id":
                case "quest_id":
                    ret = GetDatas(searchOption, searchObject);
                    break;
                default :
                    ret = null;
                    break;
            }

            return ret;
        }

        public override void Sort (ServerDataPool.eSortType sortType, string sortOption)
        {
            // The sort works on a copy of the dictionary's pairs, and the dictionary is then
            // rebuilt in that order.
            var sorted_dic = new List<KeyValuePair<string, AbstractData>>(dictionary);

            // Only "id" reorders the copy; for any other option the dictionary is still cleared
            // and refilled from the unsorted copy.
            switch(sortOption) {
                case "id":
                    if (sortType == ServerDataPool.eSortType.DescendingOrder) {
                        sorted_dic.Sort(IdDescCompare);
                    } else {
                        sorted_dic.Sort(IdAsceCompare);
                    }
                    break;
            }
            // Clearing first is needed because every key in the copy is already in the dictionary,
            // so adding it again would collide.
            dictionary.Clear();
            foreach (var pair in sorted_dic) {
                dictionary.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Ignores this instance's own dictionary and queries the pooled list, passing questId as a
        /// boxed int to fit IsMatch's cast; the first row in that list's order whose difficulty
        /// equals the argument is returned, and null when none does.
        /// </summary>
        public SubQuestDetailMasterData GetQuestDetailData(int questId, int difficulty)
        {
            SubQuestDetailMasterData[] subQuestDetailMasterDatas =
                ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SubQuestDetailMasterData)
                    .SearchAll("quest_id", questId) as SubQuestDetailMasterData[];

            foreach (SubQuestDetailMasterData subQuestDetailMasterData in subQuestDetailMasterDatas)
            {
                if (subQuestDetailMasterData != null && subQuestDetailMasterData.difficulty == difficulty)
                {
                    return subQuestDetailMasterData;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns the int key into the same string form that PrimaryKey produces.
        /// </summary>
        private SubQuestDetailMasterData GetDataAtKey(int key)
        {
            return (SubQuestDetailMasterData)dictionary[key.ToString()];
        }

        /// <summary>
        /// Returns the first matching record, or null if nothing matches or the dictionary is
        /// empty.
        /// </summary>
        private SubQuestDetailMasterData GetData(string searchOption, object searchObject)
        {
            SubQuestDetailMasterData ret = new SubQuestDetailMasterData();

            // Scans in enumeration order, so when several rows match, the earliest one is
            // returned.
            foreach(var pair in dictionary) {
                ret = (SubQuestDetailMasterData)pair.Value;
                if (ret.IsMatch(searchOption, searchObject)) {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// With no match the result is an empty array.
        /// </summary>
        private SubQuestDetailMasterData[] GetDatas(string searchOption, object searchObject)
        {
            // 最大サイズを1で作成し、データが足りなくなったらサイズ+1で再確保
            SubQuestDetailMasterData[] ret = new SubQuestDetailMasterData[1];
            // Counts the matches stored so far, which is also the next free slot.
            int index = 0;

            foreach(var pair in dictionary)
            {
                if( ((SubQuestDetailMasterData)pair.Value).IsMatch(searchOption, searchObject) )
                {
                    // Arrayが空っぽでなくて、かつArrayのサイズが足りない場合
                    if( (ret.Length > 0) && (ret.Length <= (index+1)) )
                    {
                        // Keeps the length equal to the matches found so far: the first match
                        // resizes 1 to 1, the second 1 to 2 and the third 2 to 3.
                        Array.Resize(ref ret, (index+1));
                    }

                    ret[index] = (SubQuestDetailMasterData)pair.Value;
                    index++;
                }
            }

            // Trims to the match count; with no match this shrinks the starting one-element array
            // to length 0, and otherwise the length is already index.
            Array.Resize(ref ret, index);
            return ret;
        }

        /// <summary>
        /// Returns arg2's id minus arg1's, so larger ids come first: comparing ids 3 and 7 gives 4,
        /// which places 7 before 3.
        /// </summary>
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            return ((SubQuestDetailMasterData)arg2.Value).id - ((SubQuestDetailMasterData)arg1.Value).id;
        }

        /// <summary>
        /// Returns arg1's id minus arg2's, so ids 3, 1, 2 sort to 1, 2, 3.
        /// </summary>
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            return ((SubQuestDetailMasterData)arg1.Value).id - ((SubQuestDetailMasterData)arg2.Value).id;
        }
    }
}
