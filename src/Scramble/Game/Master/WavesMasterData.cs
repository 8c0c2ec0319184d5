/*
 * Defines the master record for one wave and the list type that stores such records in
 * ServerDataPool. A record carries wave and fort stats, twenty numbered enemy slots and several
 * ids, and is keyed by its id as a decimal string. WavesMasterData.GetMaster fetches the pooled
 * WavesMasterList and searches it by that key. The list offers a direct "key" lookup, match-based
 * searches that defer to WavesMasterData.IsMatch, and an id-ordered sort that rebuilds the
 * underlying dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class WavesMasterData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public int wave_finish_condition;
		[SerializeField] public int wave_base_level;
		[SerializeField] public int wave_base_hp;
		[SerializeField] public int wave_base_attack;
		[SerializeField] public int wave_base_break;
		[SerializeField] public int wave_fort_level;
		[SerializeField] public int wave_fort_hp;
		[SerializeField] public int wave_fort_attack;
		[SerializeField] public int wave_fort_break;
		/// <summary>
		/// Enemy slots 1 through 20 each repeat the same four fields: id, level, card id and repop
		/// count.
		/// </summary>
		[SerializeField] public int enemy1_id;
		[SerializeField] public int enemy1_level;
		[SerializeField] public int enemy1_card_id;
		[SerializeField] public int enemy1_repop_count;
		[SerializeField] public int enemy2_id;
		[SerializeField] public int enemy2_level;
		[SerializeField] public int enemy2_card_id;
		[SerializeField] public int enemy2_repop_count;
		[SerializeField] public int enemy3_id;
		[SerializeField] public int enemy3_level;
		[SerializeField] public int enemy3_card_id;
		[SerializeField] public int enemy3_repop_count;
		[SerializeField] public int enemy4_id;
		[SerializeField] public int enemy4_level;
		[SerializeField] public int enemy4_card_id;
		[SerializeField] public int enemy4_repop_count;
		[SerializeField] public int enemy5_id;
		[SerializeField] public int enemy5_level;
		[SerializeField] public int enemy5_card_id;
		[SerializeField] public int enemy5_repop_count;
		[SerializeField] public int enemy6_id;
		[SerializeField] public int enemy6_level;
		[SerializeField] public int enemy6_card_id;
		[SerializeField] public int enemy6_repop_count;
		[SerializeField] public int enemy7_id;
		[SerializeField] public int enemy7_level;
		[SerializeField] public int enemy7_card_id;
		[SerializeField] public int enemy7_repop_count;
		[SerializeField] public int enemy8_id;
		[SerializeField] public int enemy8_level;
		[SerializeField] public int enemy8_card_id;
		[SerializeField] public int enemy8_repop_count;
		[SerializeField] public int enemy9_id;
		[SerializeField] public int enemy9_level;
		[SerializeField] public int enemy9_card_id;
		[SerializeField] public int enemy9_repop_count;
		[SerializeField] public int enemy10_id;
		[SerializeField] public int enemy10_level;
		[SerializeField] public int enemy10_card_id;
		[SerializeField] public int enemy10_repop_count;
		[SerializeField] public int enemy11_id;
		[SerializeField] public int enemy11_level;
		[SerializeField] public int enemy11_card_id;
		[SerializeField] public int enemy11_repop_count;
		[SerializeField] public int enemy12_id;
		[SerializeField] public int enemy12_level;
		[SerializeField] public int enemy12_card_id;
		[SerializeField] public int enemy12_repop_count;
		[SerializeField] public int enemy13_id;
		[SerializeField] public int enemy13_level;
		[SerializeField] public int enemy13_card_id;
		[SerializeField] public int enemy13_repop_count;
		[SerializeField] public int enemy14_id;
		[SerializeField] public int enemy14_level;
		[SerializeField] public int enemy14_card_id;
		[SerializeField] public int enemy14_repop_count;
		[SerializeField] public int enemy15_id;
		[SerializeField] public int enemy15_level;
		[SerializeField] public int enemy15_card_id;
		[SerializeField] public int enemy15_repop_count;
		[SerializeField] public int enemy16_id;
		[SerializeField] public int enemy16_level;
		[SerializeField] public int enemy16_card_id;
		[SerializeField] public int enemy16_repop_count;
		[SerializeField] public int enemy17_id;
		[SerializeField] public int enemy17_level;
		[SerializeField] public int enemy17_card_id;
		[SerializeField] public int enemy17_repop_count;
		[SerializeField] public int enemy18_id;
		[SerializeField] public int enemy18_level;
		[SerializeField] public int enemy18_card_id;
		[SerializeField] public int enemy18_repop_count;
		[SerializeField] public int enemy19_id;
		[SerializeField] public int enemy19_level;
		[SerializeField] public int enemy19_card_id;
		[SerializeField] public int enemy19_repop_count;
		[SerializeField] public int enemy20_id;
		[SerializeField] public int enemy20_level;
		[SerializeField] public int enemy20_card_id;
		[SerializeField] public int enemy20_repop_count;
		[SerializeField] public int battle_field_id;
		[SerializeField] public int boss_display_id;
		[SerializeField] public int ex_script_id;
		[SerializeField] public int ai_deck_set_id;
		[SerializeField] public int initial_mana;

		public WavesMasterData ()
		{
		}

		/// <summary>
		/// This is the decimal form of id, so id 105 gives "105"; GetDataAtKey builds its lookup
		/// string the same way.
		/// </summary>
		public override string PrimaryKey {
			get { return id.ToString (); }
		}

		/// <summary>
		/// Returns false for every option and value, so no record ever matches a scan in GetData or
		/// GetDatas.
		/// </summary>
		public override bool IsMatch (string searchObject, object obj)
		{
			return false;
		}

		public static WavesMasterData GetMaster (int primaryKey)
		{
			WavesMasterData result = null;

			// If the pooled list for WavesMasterData is not a WavesMasterList, the as cast yields
			// null and the Search call throws NullReferenceException. The result is also null when
			// Search returns something other than a WavesMasterData.
			WavesMasterList list = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.WavesMasterData) as WavesMasterList;
			result = list.Search (primaryKey.ToString ()) as WavesMasterData;
			return result;
		}

		public enum WaveEndCondition
		{
			CAMP_BROKEN = 0,
			OTHER = 1
		}
	}

	public class WavesMasterList : AbstractList
	{
		public WavesMasterList ()
		{
		}	

        /// <summary>
        /// Adds no behavior of its own and only calls the base SetData.
        /// </summary>
        public override void SetData (AbstractData[] datas)
		{
			base.SetData (datas);
		}

		public override AbstractData Search (string searchOption, object searchObject)
		{
			// This placeholder is replaced in every branch, so it is never returned.
			AbstractData result = new WavesMasterData ();
			switch (searchOption) {
			case "key":
				// searchObject must be a boxed int, because it is unboxed with (int); a string
				// such as "5" throws InvalidCastException.
				result = GetDataAtKey ((int)searchObject);
				break;
			// WavesMasterData.IsMatch always returns false, so this scan returns null.
			case "user_quest_detail_history_id":
				result = GetData (searchOption, searchObject);
				break;
			default:
				result = null;
				break;
			}
			return result;
		}

		public override AbstractData[] SearchAll (string searchOption, object searchObject)
		{
			AbstractData[] result;
			switch (searchOption) {
			case "user_quest_detail_history_id":
				// Here GetDatas returns an empty array rather than null, because IsMatch never
				// succeeds. Any other option returns null.
				result = GetDatas (searchOption, searchObject);
				break;
			default:
				result = null;
				break;
			}
			return result;
		}

		/// <summary>
		/// Sorts a local copy of the entries, then rebuilds the dictionary in that order.
		/// </summary>
		public override void Sort (ServerDataPool.eSortType sortType, string sortOption)
		{
			// Copying the entries first is what lets the dictionary be cleared and refilled below
			// without losing them.
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>> (dictionary);
			switch (sortOption) {
			case "user_quest_detail_history_id":
				if (sortType == ServerDataPool.eSortType.DescendingOrder) {
					list.Sort (IdDescCompare);
				} else {
					list.Sort (IdAsceCompare);
				}
				break;
			// Any other option leaves the copied order unchanged, but the dictionary is still
			// cleared and refilled.
			default:
				break;
			}
			dictionary.Clear ();
			foreach (var pair in list) {
				dictionary.Add (pair.Key, pair.Value);
			}
		}

		private WavesMasterData GetDataAtKey (int key)
		{
			return dictionary [key.ToString ()] as WavesMasterData;
		}

		private WavesMasterData GetData (string searchOption, object searchObject)
		{
			// Each entry is cast with as, and the first one whose IsMatch returns true is
			// returned. If the loop finds none, the method returns null.
			WavesMasterData result = new WavesMasterData ();
			foreach (var item in dictionary) {
				result = item.Value as WavesMasterData;
				if (result.IsMatch (searchOption, searchObject)) {
					return result;
				}
			}
			return null;
		}

		private WavesMasterData[] GetDatas (string searchOption, object searchObject)
		{
            // The array grows by one slot per match. With two matches, index 0 resizes it to
            // length 1 and index 1 to length 2, so its length always equals the match count.
            WavesMasterData[] result = new WavesMasterData[0];
			int index = 0;
			foreach (var item in dictionary) {
				if ((item.Value as WavesMasterData).IsMatch (searchOption, searchObject)) {
					if (result.Length <= index + 1) {
						System.Array.Resize (ref result, index + 1);
					}
					result [index] = item.Value as WavesMasterData;
					index++;
				}
			}
			return result;
		}

		/// <summary>
		/// Subtracting the ids puts larger ids first. For ids 3 and 7 this gives 7 - 3 = 4, a
		/// positive value, so 3 sorts after 7.
		/// </summary>
		private int IdDescCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return (arg2.Value as WavesMasterData).id - (arg1.Value as WavesMasterData).id;
		}

		/// <summary>
		/// The reversed subtraction gives ascending ids. For ids 3 and 7 this gives 3 - 7 = -4, so
		/// 3 sorts first.
		/// </summary>
		private int IdAsceCompare (KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return (arg1.Value as WavesMasterData).id - (arg2.Value as WavesMasterData).id;
		}
	}
}
