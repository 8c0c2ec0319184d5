/*
 * Holds arena rank records and resolves a rank from a rank number or a point total via
 * ArenaRankDataList in the ServerDataPool. Each rank derives its image paths, its retry wait in
 * seconds and a random room-creation roll. It also lazily caches its matching ranges, grouped by
 * phase, from ArenaMatchingRangeDataList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ArenaRankData : AbstractData
	{
		[SerializeField]
		public int id = 0;

		[SerializeField]
		public int range = 0;	//対戦相手がランクより上の時何ランク差まで対戦相手にランクを表示するかどうか

		[SerializeField]
		public int is_not_demoted;	//降格が無いかの判定
		
		[SerializeField]
		public int rank;

		[SerializeField]
		public string name;

		[SerializeField]
		public int required_point;

		[SerializeField]
		public int battle_reward_id;

		[SerializeField]
		public int win_change_point;

		[SerializeField]
		public int draw_change_point;

		[SerializeField]
		public int lose_change_point;

		[SerializeField]
		public int matching_retry_wait_msec;

		[SerializeField]
		public int matching_create_room_percent;
		
		[SerializeField]
		public int promotion_game_count;

		[SerializeField]
		public int promotion_game_requiered_win_count;

		[SerializeField]
		public bool is_reset_rank_point_by_season;

		[SerializeField]
		public int season_initial_rank_point;

		[SerializeField]
		public string image_name;

		[SerializeField]
		public int win_gold_amount;

		/// <summary>
		/// Filled on the first successful read of matching_range_list and kept for the life of the
		/// instance.
		/// </summary>
		private Dictionary<int, ArenaMatchingRangeData> matching_range_list_cache = null;
		
		public ArenaRankData() {
		}
		public string title_image_path {
			get { return "arena_plate" + image_name; }
		}
		public string icon_image_path {
			// The rank is zero-padded to two digits: rank 3 gives "icon_arena_03".
			get { return "icon_arena_" + string.Format("{0:D2}", rank); }
		}
		public string effect_path {
			get { return "arena_effect" + image_name; }
		}

        public override string PrimaryKey { get { return id.ToString(); } }
        
		public override bool IsMatch(string searchObject, object obj)
		{
			switch( searchObject ){
			case "id":
				return (string)obj == PrimaryKey;
			case "rank":
				return (int)obj == rank;
			}
			return false;
		}
		
		public bool IsMatchRank(int rank)
		{
			return rank == this.rank;
		}

		public bool IsEnoughPoint(int point)
		{
			return required_point <= point;
		}

		/// <summary>
		/// When the range list is missing from the pool, null is returned and nothing is cached, so
		/// a later read tries again; a rank with no ranges caches an empty dictionary.
		/// </summary>
		public Dictionary<int, ArenaMatchingRangeData> matching_range_list {
			get {
				if (matching_range_list_cache == null) {
					ArenaMatchingRangeDataList 	range_data_list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArenaMatchingRangeData) as ArenaMatchingRangeDataList;

					if (range_data_list == null) return null;

					matching_range_list_cache = range_data_list.GetDatasetWithRank(rank);
				}

				return matching_range_list_cache;
			}
		}

		public float matching_retry_wait_sec {
			get {
				// Converts milliseconds to seconds: 1500 gives 1.5.
				return 0.001f * matching_retry_wait_msec;
			}
		}

		/// <summary>
		/// Next(100) yields 0 to 99, so a percent of 30 succeeds on 30 of 100 outcomes; 0 never
		/// succeeds and 100 or more always does.
		/// </summary>
		public bool RotMatchingCreateRoom()
		{
			System.Random rand = new System.Random();

			int rotResult = rand.Next(100);

			return rotResult < matching_create_room_percent;
		}

		public static ArenaRankData GetWithRank(int rank)
		{
			ServerDataPool	pool = ServerDataPool.Instance;
			ArenaRankDataList 	list = pool.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;
			return list.GetWithRank(rank);
		}

		public static ArenaRankData GetWithPoint(int point)
		{
			ServerDataPool	pool = ServerDataPool.Instance;
			ArenaRankDataList 	list = pool.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;
			return list.GetWithPoint(point);
		}
	}
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//	データリスト
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public class ArenaRankDataList : AbstractList
	{
		public ArenaRankDataList() {}

		/// <summary>
		/// Returns the first entry whose rank equals the given one, or null.
		/// </summary>
		public ArenaRankData GetWithRank(int rank)
		{
			foreach (KeyValuePair<string, AbstractData> d in dictionary) {
				ArenaRankData data = d.Value as ArenaRankData;
				if (data == null) continue;
				if (data.IsMatchRank(rank)) {
					return data;
				}

			}
			
			return null;
		}


		/// <summary>
		/// Walks the entries in reverse and returns the first whose required_point is at most the
		/// given point. With entries held in ascending order, such as 0, 100 and 300, a point of
		/// 250 skips 300 and returns the 100 rank. Below every requirement it returns null.
		/// </summary>
		public ArenaRankData GetWithPoint(int point)
		{
			foreach (KeyValuePair<string, AbstractData> d in dictionary.Reverse()) {
				ArenaRankData data = d.Value as ArenaRankData;
				if (data == null) continue;
				if (data.IsEnoughPoint(point)) {
					return data;
				}
			}
			
			return null;
		}

		public override AbstractData Search(string searchOption, object searchObject)
		{
			foreach (KeyValuePair<string, AbstractData> d in dictionary) {
				if (d.Value.IsMatch(searchOption, searchObject)) {
					return d.Value;
				}
			}
			return null;
		}
		
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			List<AbstractData> list = new List<AbstractData>();

			foreach (KeyValuePair<string, AbstractData> d in dictionary) {
				if (d.Value.IsMatch(searchOption, searchObject)) {
					list.Add(d.Value);
				}
			}

			return list.ToArray();
		}
		
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			return;
		}

	}
}
