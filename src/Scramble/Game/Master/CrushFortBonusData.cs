/*
 * Holds one fort-crushing bonus entry with reward ids and treasure box rewards, keyed by the Index
 * from its base class and matching every search option. GetRewardIds flattens a set of entries
 * into one id list, with non-camp entries first.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class CrushFortBonusData : AbstractData
	{
		[SerializeField]
		public int crush_fort_count;

		[SerializeField]
		public bool is_camp;

		[SerializeField]
		public int[] reward_ids;

		[SerializeField]
		public TreasureBoxData[] rewards;

        /// <summary>
        /// OrderBy is stable, so entries with is_camp false keep their input order ahead of camp
        /// entries. Their reward_ids are concatenated, so a camp entry {5} followed by a non-camp
        /// entry {2,3} gives [2,3,5]. A null reward_ids array makes AddRange throw.
        /// </summary>
        public static int[] GetRewardIds(CrushFortBonusData[] datas)
		{
			datas = datas.OrderBy((CrushFortBonusData item) => item.is_camp ? 1 : 0).ToArray<CrushFortBonusData>();
			List<int> list = new List<int>();
			foreach (CrushFortBonusData crushFortBonusData in datas)
			{
				list.AddRange(crushFortBonusData.reward_ids);
			}
			return list.ToArray();
		}

		public override string PrimaryKey
		{
			get
			{
                return this.Index.ToString();
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}
	}
}
