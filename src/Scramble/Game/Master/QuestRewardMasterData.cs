/*
 * Holds the reward definition for one quest and resolves its numeric ids into the linked mission,
 * reward, treasure box and treasure records when they are read. An id of 0 marks an empty slot and
 * resolves to null. The per-slot properties run a new lookup on every read. The Get...List methods
 * build an array on their first call and keep it for the life of the instance. Mission and reward
 * lookups search lists held in static fields, which all instances share once the first lookup
 * fills them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class QuestRewardMasterData : AbstractData
	{
		[SerializeField]
		public int  				id;
		[SerializeField]
		public string				name;
		[SerializeField]
		public int 					exp;
		[SerializeField]
		public int 					gold;
		[SerializeField]
		public int 					event_point;
		/// <summary>
		/// Ids of up to three first-time rewards. A value of 0 leaves the slot empty, and the
		/// matching first_reward_N property then returns null.
		/// </summary>
		[SerializeField]
		public int					first_reward_id1;
		[SerializeField]
		public int					first_reward_id2;
		[SerializeField]
		public int					first_reward_id3;
		public RewardMasterData		first_reward_1				{ get {return _GetReward(first_reward_id1);}}
		public RewardMasterData		first_reward_2				{ get {return _GetReward(first_reward_id2);}}
		public RewardMasterData		first_reward_3				{ get {return _GetReward(first_reward_id3);}}
		[SerializeField]
		public int					treasure_box_id1;
		/// <summary>
		/// treasure_box_ratioN is stored only; nothing in this class reads it. treasure_box_costN
		/// is read by GetCampaignCost.
		/// </summary>
		[SerializeField]
		public int					treasure_box_ratio1;
		[SerializeField]
		public int					treasure_box_cost1;
		public TreasureBoxMasterData	treasure_box_1			    { get {return _GetTreasureBox(treasure_box_id1);} }
		/// <summary>
		/// The treasures of one box are split on is_fixed. Fixed entries come back from
		/// confirm_treasure_box_N and all others from random_treasure_box_N; an id of 0 gives null
		/// for both.
		/// </summary>
		public TreasureMasterData[]		confirm_treasure_box_1	    { get {return _GetConfirmTreasures(treasure_box_id1);} }
		public TreasureMasterData[]		random_treasure_box_1 	    { get {return _GetRandomTreasures(treasure_box_id1);} }
		[SerializeField]
		public int					treasure_box_id2;
		[SerializeField]
		public int					treasure_box_ratio2;
		[SerializeField]
		public int					treasure_box_cost2;
		public TreasureBoxMasterData	treasure_box_2			    { get {return _GetTreasureBox(treasure_box_id2);} }
		public TreasureMasterData[]		confirm_treasure_box_2	    { get {return _GetConfirmTreasures(treasure_box_id2);} }
		public TreasureMasterData[]		random_treasure_box_2 	    { get {return _GetRandomTreasures(treasure_box_id2);} }
		[SerializeField]
		public int					treasure_box_id3;
		[SerializeField]
		public int					treasure_box_ratio3;
		[SerializeField]
		public int					treasure_box_cost3;
		public TreasureBoxMasterData	treasure_box_3			    { get {return _GetTreasureBox(treasure_box_id3);} }
		public TreasureMasterData[]		confirm_treasure_box_3	    { get {return _GetConfirmTreasures(treasure_box_id3);} }
		public TreasureMasterData[]		random_treasure_box_3 	    { get {return _GetRandomTreasures(treasure_box_id3);} }
		[SerializeField]
		public int					mission_id1;
		[SerializeField]
		public int					mission_reward_id1;
		/// <summary>
		/// mission_N and mission_reward_N resolve independently, so a slot can have a mission with
		/// a null reward, or the reverse.
		/// </summary>
		public MissionMasterData	mission_1					{ get {return _GetMission(mission_id1);}}
		public RewardMasterData		mission_reward_1			{ get {return _GetReward(mission_reward_id1);}}
		[SerializeField]
		public int					mission_id2;
		[SerializeField]
		public int					mission_reward_id2;
		public MissionMasterData	mission_2					{ get {return _GetMission(mission_id2);}}
		public RewardMasterData		mission_reward_2			{ get {return _GetReward(mission_reward_id2);}}
		[SerializeField]
		public int					mission_id3;
		[SerializeField]
		public int					mission_reward_id3;
		public MissionMasterData	mission_3					{ get {return _GetMission(mission_id3);}}
		public RewardMasterData		mission_reward_3			{ get {return _GetReward(mission_reward_id3);}}
		[SerializeField]
		public int					mission_reward_id_full;
		public RewardMasterData		mission_reward_full			{ get {return _GetReward(mission_reward_id_full);}}
		[SerializeField]
		public bool					is_campaign;
		[SerializeField]
		public int[]				campaign_ids;
		/// <summary>
		/// Joins the card ids of every campaign_cards entry and drops repeats, so entries holding
		/// 3, 5 and 5, 7 give 3, 5 and 7 once each. A null or empty campaign_cards gives an empty
		/// array, and the array is rebuilt on every read.
		/// </summary>
		[SerializeField]
		public int[]				campaign_card_ids			{
									get {
										var card_ids = new List<int>();
										if (campaign_cards != null && campaign_cards.Length > 0)
										{
											foreach (var item in campaign_cards)
											{
												card_ids.AddRange(item.campaign_card_ids);
											}
										}
										return card_ids.Distinct().ToArray();
									} }
		[SerializeField]
		public CampaignData.CardCampaignData[]	campaign_cards;
		[SerializeField]
		public bool					is_treasure_box_campaign;
		[SerializeField]
		public CampaignData.TreasureBoxCampaignData[]	campaign_treasure_boxes;
		/// <summary>
		/// Resolves each campaign box in array order. An entry whose treasure_box_id is 0 adds a
		/// null element instead of being skipped.
		/// </summary>
		public TreasureBoxMasterData[]	campaign_treasure_box_datas	{
									get {
										var boxes = new List<TreasureBoxMasterData>();
										if (campaign_treasure_boxes != null && campaign_treasure_boxes.Length > 0)
										{
											foreach (var item in campaign_treasure_boxes)
											{
												boxes.Add(_GetTreasureBox(item.treasure_box_id));
											}
										}
										return boxes.ToArray();
									} }
		/// <summary>
		/// Reads campaign_ids, not campaign_treasure_boxes. A null or empty campaign_ids gives null
		/// rather than an empty array. Otherwise each id is looked up through
		/// CampaignData.GetWithId and CrushFortBonus campaigns are dropped, so ids 4 and 9, with 9
		/// a CrushFortBonus campaign, give just 4.
		/// </summary>
		public int[]				treasure_box_campaign_ids	{
									get {
										if (campaign_ids == null || campaign_ids.Length == 0)
										{
											return null;
										}
										List<CampaignData> campaigns = new List<CampaignData>();
										foreach (int campaign_id in campaign_ids)
										{
											var data = CampaignData.GetWithId(campaign_id);
											campaigns.Add(data);
										}
										var treasure_box_campaign_ids = campaigns
											.Where(item => item.campaign_type_enum != CampaignData.eCampaignType.CrushFortBonus)
											.Select(item => item.id)
											.ToArray();
										return treasure_box_campaign_ids;
									} }
		[SerializeField]
		public bool					is_crush_fort_campaign;
		[SerializeField]
		public CrushFortBonusData[]	crush_fort_bonuses;
		public int[]				crush_fort_reward_ids		{ get { return CrushFortBonusData.GetRewardIds(crush_fort_bonuses); } }
		//================================================================================
		private MissionMasterData[]			m_missionListCache		= null;
		private static MultiDataList		m_missionDataListCache	= null;
		private RewardMasterData[]			m_missionRewardListCache= null;
		private RewardMasterData[]			m_firstRewardListCache = null;
		private static MultiDataList		m_rewardDataListCache	= null;
		private TreasureBoxMasterData[]		m_treasureBoxListCache	= null;
		private TreasureMasterData[]		m_confirmTreasureListCache	= null;
		private TreasureMasterData[]		m_randomTreasureListCache	= null;
		//================================================================================
		public static QuestRewardMasterData GetWithId(int id)
		{
			// Finds a quest reward by the decimal text of id. The as cast yields null if the match
			// is not a QuestRewardMasterData.
			var data = ServerDataPool.Instance;
			var reward = data.GetList(ServerDataPool.eDataType.QuestRewardMasterData).Search(id.ToString()) as QuestRewardMasterData;
			return reward;
		}
		//================================================================================
		public override string PrimaryKey
		{
			get { return id.ToString(); }
		}
		/// <summary>
		/// Only the "id" option is handled. obj must be a string and matches when it equals the
		/// decimal text of id, so 42 matches "42"; any other option gives false.
		/// </summary>
		public override bool IsMatch(string searchObject, System.Object obj)
		{
			bool ret = false;
			switch(searchObject)
			{
				case "id" : ret = ((string)obj == this.PrimaryKey);	break;
			}
			return ret;
		}
		/// <summary>
		/// Returns a new array of the three raw mission ids on each call, in slot order, with zeros
		/// included.
		/// </summary>
		public int[] GetMissionIds()
		{
			var mission_id_list = new int[]
			{
				mission_id1,
				mission_id2,
				mission_id3,
			};
			return mission_id_list;
		}
		/// <summary>
		/// Unlike GetFirstRewardList, this keeps all three slots. The cached array always has
		/// length 3 and holds null for a slot whose id is 0.
		/// </summary>
		public MissionMasterData[]	GetMissionList()
		{
			if (m_missionListCache == null)
			{
				m_missionListCache = new MissionMasterData[]
				{
					mission_1,
					mission_2,
					mission_3,
				};
			}
			return m_missionListCache;
		}
		/// <summary>
		/// Returns null for 0 before touching the pool. Otherwise it searches the shared mission
		/// list by the decimal text of the id.
		/// </summary>
		private MissionMasterData	_GetMission(int mission_id)
		{
			if (mission_id == 0) return null;
			var data = ServerDataPool.Instance;
			if (m_missionDataListCache == null)
			{
				m_missionDataListCache = data.GetList(ServerDataPool.eDataType.MissionMasterData) as MultiDataList;
			}
			return m_missionDataListCache.Search(mission_id.ToString()) as MissionMasterData;
		}
		/// <summary>
		/// Has the same shape as GetMissionList: three entries in slot order, with null for an id
		/// of 0, so index i lines up with mission i.
		/// </summary>
		public RewardMasterData[]	GetMissionRewardList()
		{
			if (m_missionRewardListCache == null)
			{
				m_missionRewardListCache = new RewardMasterData[]
				{
					mission_reward_1,
					mission_reward_2,
					mission_reward_3,
				};
			}
			return m_missionRewardListCache;
		}
		/// <summary>
		/// Empty slots are dropped, so ids 0, 12, 0 give a one-element array holding reward 12.
		/// </summary>
		public RewardMasterData[] GetFirstRewardList()
		{
			if (m_firstRewardListCache == null)
			{
				var lists = new List<RewardMasterData>();
				if(first_reward_1 != null) lists.Add(first_reward_1);
				if(first_reward_2 != null) lists.Add(first_reward_2);
				if(first_reward_3 != null) lists.Add(first_reward_3);
				m_firstRewardListCache = lists.ToArray();
			}
			return m_firstRewardListCache;
		}
		private RewardMasterData	_GetReward(int reward_id)
		{
			if (reward_id == 0) return null;
			var data = ServerDataPool.Instance;
			if (m_rewardDataListCache == null)
			{
				m_rewardDataListCache = data.GetList(ServerDataPool.eDataType.RewardMasterData) as MultiDataList;
			}
			return m_rewardDataListCache.Search(reward_id.ToString()) as RewardMasterData;
		}
		/// <summary>
		/// Fixed boxes 1 to 3 that resolve come first. When is_treasure_box_campaign is set, every
		/// campaign box follows in array order, including any nulls from
		/// campaign_treasure_box_datas.
		/// </summary>
		public TreasureBoxMasterData[]  GetTreasureBoxList()
		{
			if (m_treasureBoxListCache == null)
			{
				var list = new List<TreasureBoxMasterData>();
				if (treasure_box_1 != null) list.Add(treasure_box_1);
				if (treasure_box_2 != null) list.Add(treasure_box_2);
				if (treasure_box_3 != null) list.Add(treasure_box_3);
				if (is_treasure_box_campaign) list.AddRange(campaign_treasure_box_datas);
				m_treasureBoxListCache = list.ToArray();
			}
			return m_treasureBoxListCache;
		}
		private TreasureBoxMasterData	_GetTreasureBox(int treasure_box_id)
		{
			if(treasure_box_id == 0) return null;
			var treasure_box = TreasureBoxMasterData.GetWithId(treasure_box_id);
			return treasure_box;
		}
		/// <summary>
		/// Concatenates the fixed treasures of boxes 1 to 3 in slot order; campaign boxes are not
		/// included. GetRandomTreasureList builds its list the same way from the non-fixed
		/// treasures.
		/// </summary>
		public TreasureMasterData[]	GetComfirmTreasureList()
		{
			if(m_confirmTreasureListCache == null)
			{
				var lists = new List<TreasureMasterData>();
				if(confirm_treasure_box_1 != null) lists.AddRange(confirm_treasure_box_1);
				if(confirm_treasure_box_2 != null) lists.AddRange(confirm_treasure_box_2);
				if(confirm_treasure_box_3 != null) lists.AddRange(confirm_treasure_box_3);
				m_confirmTreasureListCache = lists.ToArray();
			}
			return m_confirmTreasureListCache;
		}
		private TreasureMasterData[] _GetConfirmTreasures(int treasure_box_id)
		{
			if(treasure_box_id == 0) return null;
			var data = ServerDataPool.Instance;
			// The treasure list is fetched from ServerDataPool on every call, unlike the mission
			// and reward lists.
			var list = data.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
			var treasures = (list.SearchAll("treasure_box_id", treasure_box_id) as TreasureMasterData[]);
			return treasures.Where(item => (item.is_fixed)).ToArray();
		}
		public TreasureMasterData[]	GetRandomTreasureList()
		{
			if(m_randomTreasureListCache == null)
			{
				var lists = new List<TreasureMasterData>();
				if(random_treasure_box_1 != null) lists.AddRange(random_treasure_box_1);
				if(random_treasure_box_2 != null) lists.AddRange(random_treasure_box_2);
				if(random_treasure_box_3 != null) lists.AddRange(random_treasure_box_3);
				m_randomTreasureListCache = lists.ToArray();
			}
			return m_randomTreasureListCache;
		}
		private TreasureMasterData[] _GetRandomTreasures(int treasure_box_id)
		{
			if(treasure_box_id == 0) return null;
			var data = ServerDataPool.Instance;
			var list = data.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
			var treasures = (list.SearchAll("treasure_box_id", treasure_box_id) as TreasureMasterData[]);
			return treasures.Where(item => (!item.is_fixed)).ToArray();
		}
		//================================
		public int[]				GetCampaignCost()
		{
			// Fixed costs of 0 are skipped, while GetTreasureBoxList skips boxes whose id does not
			// resolve. Positions in the two arrays therefore match only when each present box has
			// a non-zero cost. Campaign costs, zeros included, follow in array order whenever
			// is_treasure_box_campaign is set.
			var cost_list = new List<int>();
			if(treasure_box_cost1 != 0) cost_list.Add(treasure_box_cost1);
			if(treasure_box_cost2 != 0) cost_list.Add(treasure_box_cost2);
			if(treasure_box_cost3 != 0) cost_list.Add(treasure_box_cost3);
			if(is_treasure_box_campaign)
			{
				foreach(var data in campaign_treasure_boxes)
				{
					cost_list.Add(data.treasure_box_cost);
				}
			}
			return cost_list.ToArray();
		}
		//================================
		public int GetCampaignTreasureBoxRatio(int id)
		{
			// Returns the ratio of the first campaign box with this treasure_box_id. A null array
			// or no match gives 0, which cannot be told apart from a stored ratio of 0.
			if (campaign_treasure_boxes == null) return 0;
			var ratio = campaign_treasure_boxes.FirstOrDefault(x => x.treasure_box_id == id);
			if (ratio == null) return 0;
			return ratio.treasure_box_ratio;
		}
		//================================
	}
}
