/*
 * Defines an event with up to three treasure boxes, each given by an id, a ratio and a cost. A box
 * id of 0 marks an empty slot: the id and master-data helpers skip it, and _GetTreasures returns
 * null for it. Treasure rows come from the ServerDataPool's TreasureMasterList through a
 * "treasure_box_id" search. GetTreasureList merges the three boxes into one array, which it caches
 * on the instance after its first call. Rows are keyed by id.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class EventData : AbstractData
	{
		/**
		 * イベント定義
		 */

		[SerializeField]
		public int id;

		[SerializeField]
		public string name;

		[SerializeField]
		public string description;

		[SerializeField]
		public string event_point_name;

		[SerializeField]
		public string rule;

		[SerializeField]
		public int collerct_card_id;

		[SerializeField]
		public int event_reward_id;

		[SerializeField]
		public int event_matching_range_id;

		[SerializeField]
		public int[] campaign_card_ids;

		[SerializeField]
		public int treasure_box_id1;

		[SerializeField]
		public int treasure_box_id2;

		[SerializeField]
		public int treasure_box_id3;

		[SerializeField]
		public int treasure_box_ratio1;

		[SerializeField]
		public int treasure_box_ratio2;

		[SerializeField]
		public int treasure_box_ratio3;

		[SerializeField]
		public int treasure_box_cost1;

		[SerializeField]
		public int treasure_box_cost2;

		[SerializeField]
		public int treasure_box_cost3;

		/// <summary>
		/// GetTreasureList sets this once and nothing in this class resets it, so later changes to
		/// the box ids or to the pool do not show up in its result.
		/// </summary>
		private TreasureMasterData[] m_treasureListCache;

		/// <summary>
		/// Gets the treasure box1.
		/// </summary>
		/// <value>宝箱リスト１</value>
		public TreasureMasterData[] treasure_box_1
		{
			get
			{
				// There is no caching here: each read runs a fresh search of the treasure list.
				return _GetTreasures(this.treasure_box_id1);
			}
		}

		/// <summary>
		/// Gets the treasure box2.
		/// </summary>
		/// <value>宝箱リスト２</value>
		public TreasureMasterData[] treasure_box_2
		{
			get
			{
				return _GetTreasures(this.treasure_box_id2);
			}
		}

		/// <summary>
		/// Gets the treasure box3.
		/// </summary>
		/// <value>宝箱リスト３</value>
		public TreasureMasterData[] treasure_box_3
		{
			get
			{
				return _GetTreasures(this.treasure_box_id3);
			}
		}

		/// <summary>
		/// 宝箱IDを返す
		/// </summary>
		/// <returns>宝箱ID（0を含まない）</returns>
		public int[] GetTreasureBoxIds()
		{
			List<int> retList = new List<int>();

			// Ids 5, 0 and 9 give the array {5, 9}, so the array length equals the number of
			// filled slots.
			if (this.treasure_box_id1 != 0)
			{
				retList.Add(this.treasure_box_id1);
			}

			if (this.treasure_box_id2 != 0)
			{
				retList.Add(this.treasure_box_id2);
			}
			
			if (this.treasure_box_id3 != 0)
			{
				retList.Add(this.treasure_box_id3);
			}

			return retList.ToArray();
		}

		/// <summary>
		/// Gets the treasure box masterdata.
		/// </summary>
		/// <returns>The treasure box masterdata.</returns>
		public TreasureBoxMasterData[] GetTreasureBoxMasterDataList()
		{
			List<TreasureBoxMasterData> retList = new List<TreasureBoxMasterData>();

			if (this.treasure_box_id1 != 0)
			{
				// Boxes are added in order 1 to 3, as in GetTreasureBoxIds, so the two arrays line
				// up index by index.
				retList.Add(TreasureBoxMasterData.GetWithId(this.treasure_box_id1));
			}
			
			if (this.treasure_box_id2 != 0)
			{
				retList.Add(TreasureBoxMasterData.GetWithId(this.treasure_box_id2));
			}
			
			if (this.treasure_box_id3 != 0)
			{
				retList.Add(TreasureBoxMasterData.GetWithId(this.treasure_box_id3));
			}
			
			return retList.ToArray();
		}

		/// <summary>
		/// Gets the camapaign cost.
		/// </summary>
		/// <returns>The campaign cost.</returns>
		public int[] GetCampaignCost()
		{
			// Unlike the id helpers, this always has three entries and keeps zero costs, so index
			// 0 is box 1 even when box 1 is empty.
			int[] ret = new int[3];

			ret[0] = this.treasure_box_cost1;
			ret[1] = this.treasure_box_cost2;
			ret[2] = this.treasure_box_cost3;

			return ret;
		}

		/// <summary>
		/// 宝箱のマスターリストを返す
		/// </summary>
		/// <returns>宝箱マスターリスト</returns>
		public TreasureMasterData[] GetTreasureList()
		{
			if (m_treasureListCache == null)
			{
				List<TreasureMasterData> retList = new List<TreasureMasterData>();

				// Each property is read twice here, so a filled box is searched in the pool twice
				// each time the list is built.
				if (this.treasure_box_1 != null)
				{
					retList.AddRange(this.treasure_box_1);
				}

				if (this.treasure_box_2 != null)
				{
					retList.AddRange(this.treasure_box_2);
				}

				if (this.treasure_box_3 != null)
				{
					retList.AddRange(this.treasure_box_3);
				}

				m_treasureListCache = retList.ToArray();
			}
			return m_treasureListCache;
		}

		private TreasureMasterData[] _GetTreasures(int treasure_box_id)
		{
			if (treasure_box_id == 0)
			{
				return null;
			}
			ServerDataPool dataPool = ServerDataPool.Instance;
			TreasureMasterList treasureList = dataPool.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
			// The as cast gives null if SearchAll returns some other array type, and
			// GetTreasureList then skips that box.
			TreasureMasterData[] ret = treasureList.SearchAll("treasure_box_id", treasure_box_id) as TreasureMasterData[];

			return ret;
		}

		#region implement
		public override string PrimaryKey {
			get {
				return this.id.ToString();
			}
		}
		public override bool IsMatch (string searchObject, object obj)
		{
			switch ( searchObject ) {
			case "id":
				// obj must be a boxed int.
				return ((int)obj == this.id) ? true : false;	
			default:
				return false;	
			}
		}
		#endregion
	}
}
