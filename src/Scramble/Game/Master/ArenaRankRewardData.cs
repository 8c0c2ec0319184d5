/*
 * Holds arena rank rewards keyed by arena_rank rather than id, so GetWithRank searches the pool
 * list with the rank's string form; GetRewardIds gathers the up to five reward slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Scramble.Lib.Api;
using System;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ArenaRankRewardData : AbstractData
	{
		[SerializeField]
		public int id;
		[SerializeField]
		public string title;
		[SerializeField]
		public string description;
		[SerializeField]
		public int arena_rank;
		[SerializeField]
		public int reward_id1;
		[SerializeField]
		public int reward_id2;
		[SerializeField]
		public int reward_id3;
		[SerializeField]
		public int reward_id4;
		[SerializeField]
		public int reward_id5;

		public ArenaRankRewardData() {}

		/// <summary>
		/// Zero slots are skipped and order is kept: slots 5, 0, 7, 0, 0 give [5, 7].
		/// </summary>
		public int[] GetRewardIds()
		{
			List<int>	ids = new List<int>();
			if (reward_id1 != 0) { ids.Add(reward_id1); }
			if (reward_id2 != 0) { ids.Add(reward_id2); }
			if (reward_id3 != 0) { ids.Add(reward_id3); }
			if (reward_id4 != 0) { ids.Add(reward_id4); }
			if (reward_id5 != 0) { ids.Add(reward_id5); }
			return ids.ToArray();
		}	

		public static ArenaRankRewardData GetWithRank(int rank)
		{
			ServerDataPool	pool = ServerDataPool.Instance;
			ArenaRankRewardData	data = pool.GetList(ServerDataPool.eDataType.ArenaRankRewardData).Search(rank.ToString()) as ArenaRankRewardData;
			return data;
		}

		public override string PrimaryKey { get { return arena_rank.ToString(); } }
		
		/// <summary>
		/// Matches every search option and value alike.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}	
	}
}
