/*
 * Resolves one sub-quest reward row into the master records its id fields point to, all read from
 * ServerDataPool. An id of 0 marks an empty slot, and the private _Get helpers return null for it
 * without touching the pool. Property getters such as first_reward_1 search the pool again on
 * every read. The public GetXxxList methods build their arrays on the first call and keep them per
 * instance. The mission and reward lists are held in static fields, so every instance shares them
 * once the first lookup has fetched them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Scramble.Game.Master {
	[System.Serializable]
	public class SubQuestRewardMasterData : AbstractData {
		public int id;
		public string name;
		public int exp;
		public int gold;
		public int event_point;
		public int first_reward_id1;
		public int first_reward_id2;
		public int first_reward_id3;
		public int treasure_box_id1;
		public int treasure_box_ratio1;
		public int treasure_box_cost1;
		public int treasure_box_id2;
		public int treasure_box_ratio2;
		public int treasure_box_cost2;
		public int treasure_box_id3;
		public int treasure_box_ratio3;
		public int treasure_box_cost3;
		public int mission_id1;
		public int mission_reward_id1;
		public int mission_id2;
		public int mission_reward_id2;
		public int mission_id3;
		public int mission_reward_id3;
		public int mission_reward_id_full;
		public bool is_campaign;
		public int[] campaign_ids;
		public CampaignData.CardCampaignData[] campaign_cards;
		public bool is_treasure_box_campaign;
		public CampaignData.TreasureBoxCampaignData[] campaign_treasure_boxes;
		/// <summary>
		/// Each read goes through _GetReward, so it costs a pool search, and a slot id of 0 gives
		/// null.
		/// </summary>
		public RewardMasterData first_reward_1 { get { return _GetReward(first_reward_id1); } }
		public RewardMasterData first_reward_2 { get { return _GetReward(first_reward_id2); } }
		public RewardMasterData first_reward_3 { get { return _GetReward(first_reward_id3); } }

		public TreasureBoxMasterData treasure_box_1 { get { return _GetTreasureBox(treasure_box_id1); } }
		/// <summary>
		/// Slot 1's treasures are split by is_fixed. confirm_ holds the fixed rows and random_
		/// holds the rest, so together they cover every row of that box.
		/// </summary>
		public TreasureMasterData[] confirm_treasure_box_1 { get { return _GetConfirmTreasures(treasure_box_id1); } }
		public TreasureMasterData[] random_treasure_box_1 { get { return _GetRandomTreasures(treasure_box_id1); } }
		
		public TreasureBoxMasterData treasure_box_2 { get { return _GetTreasureBox(treasure_box_id2); } }
		public TreasureMasterData[] confirm_treasure_box_2 { get { return _GetConfirmTreasures(treasure_box_id2); } }
		public TreasureMasterData[] random_treasure_box_2 { get { return _GetRandomTreasures(treasure_box_id2); } }
		
		public TreasureBoxMasterData treasure_box_3 { get { return _GetTreasureBox(treasure_box_id3); } }
		public TreasureMasterData[] confirm_treasure_box_3 { get { return _GetConfirmTreasures(treasure_box_id3); } }
		public TreasureMasterData[] random_treasure_box_3 { get { return _GetRandomTreasures(treasure_box_id3); } }

		public SubQuestMissionMasterData mission_1 { get { return _GetMission(mission_id1); } }
		public RewardMasterData mission_reward_1 { get { return _GetReward(mission_reward_id1); } }
		
		public SubQuestMissionMasterData mission_2 { get { return _GetMission(mission_id2); } }
		public RewardMasterData mission_reward_2 { get { return _GetReward(mission_reward_id2); } }
		
		public SubQuestMissionMasterData mission_3 { get { return _GetMission(mission_id3); } }
		public RewardMasterData mission_reward_3 { get { return _GetReward(mission_reward_id3); } }
		
		public RewardMasterData mission_reward_full { get { return _GetReward(mission_reward_id_full); } }
		/// <summary>
		/// Flattens the ids of every card campaign, then Distinct drops repeats while keeping the
		/// first-seen order. For example, [1,2] and [2,3] give [1,2,3]. A null or empty
		/// campaign_cards gives an empty array, not null.
		/// </summary>
		public int[] campaign_card_ids {
			get {
				List<int> list = new List<int>();
				if (campaign_cards != null && 0 < campaign_cards.Length) {
					foreach (CampaignData.CardCampaignData data in campaign_cards) {
						list.AddRange(data.campaign_card_ids);
					}
				}
				return list.Distinct().ToArray ();
			}
		}
		/// <summary>
		/// Gives one entry per campaign box, in array order. An entry is null where its
		/// treasure_box_id is 0, because _GetTreasureBox returns null for that id.
		/// </summary>
		public TreasureBoxMasterData[] campaign_treasure_box_datas {
			get {
				var ret = new List<TreasureBoxMasterData>();
				if (campaign_treasure_boxes != null && 0 < campaign_treasure_boxes.Length) {
					foreach (CampaignData.TreasureBoxCampaignData data in campaign_treasure_boxes) {
						ret.Add (_GetTreasureBox(data.treasure_box_id));
					}
				}
				return ret.ToArray();
			}
		}
		public bool is_crush_fort_campaign;
		public CrushFortBonusData[] crush_fort_bonuses;
		public int[] crush_fort_reward_ids {
			get {
				return CrushFortBonusData.GetRewardIds(crush_fort_bonuses);
			}
		}

		/// <summary>
		/// Hides the base GetWithId. The as cast yields null if the found record is not a
		/// SubQuestRewardMasterData.
		/// </summary>
		public static new SubQuestRewardMasterData GetWithId(int id) {
			var serverList = Scramble.Lib.Api.ServerDataPool.Instance;
			SubQuestRewardMasterData data = serverList.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.SubQuestRewardMasterData).Search(id.ToString()) as SubQuestRewardMasterData;
			return data;
		}

		public override string PrimaryKey {
			get {
				return id.ToString();
			}
		}

		/// <summary>
		/// Only the "id" key is handled, and obj must be a string, or the cast throws
		/// InvalidCastException. Every other key returns false.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj) {
			switch (searchObject) { 
			case "id":
				return PrimaryKey == (string)obj;
			}
			return false;
		}

		#region キャンペーン用取得

		/// <summary>
		/// 砦破壊ボーナス以外の対象キャンペーンIDを返す。無ければ null を返す。
		/// </summary>
		public int[] treasure_box_campaign_ids {
			get {
				if (campaign_ids == null || campaign_ids.Length == 0) {
					return null;
				}
				var campaigns = new List<CampaignData> ();
				foreach (var campaign_id in campaign_ids) {
					var campaign = CampaignData.GetWithId (campaign_id);
					campaigns.Add (campaign);
				}
				// The order follows campaign_ids, with crush-fort bonus campaigns filtered out.
				// The result is an empty array, not null, when every campaign is of that type.
				var ids = campaigns.Where (item => item.campaign_type_enum != CampaignData.eCampaignType.CrushFortBonus).Select (item => item.id).ToArray ();
				return ids;
			}
		}
		#endregion

		#region ミッション用取得
		/// <summary>
		/// ミッション対象IDの配列を取得する
		/// </summary>
		public int[] GetMissionIds() {
			// Always has three slots, zeros included, so index i lines up with mission_id(i+1) and
			// with GetMissionList. A new array is built on each call.
			int[] mission_ids = new int[3];
			
			mission_ids[0] = mission_id1;
			mission_ids[1] = mission_id2;
			mission_ids[2] = mission_id3;
			
			return mission_ids;
		}

		/// <summary>
		/// Filled once, on the first GetMissionList call, and null slots stay in place for missions
		/// with id 0. Callers share this array, so writing into it changes what later calls return.
		/// </summary>
		SubQuestMissionMasterData[] m_missionListCache;
		public SubQuestMissionMasterData[] GetMissionList() {
			if (m_missionListCache == null) {
				m_missionListCache = new SubQuestMissionMasterData[3];
				m_missionListCache[0] = mission_1;
				m_missionListCache[1] = mission_2;
				m_missionListCache[2] = mission_3;
			}
			return m_missionListCache;
		}

		/// <summary>
		/// Static, so the list fetched by the first mission lookup of any instance is reused by all
		/// later ones.
		/// </summary>
		static MultiDataList m_missionDataListCache;
		SubQuestMissionMasterData _GetMission(int mission_id) {
			
			//　ミッション無し
			if (mission_id == 0) {
				return null;
			}
			
			var serverList = Scramble.Lib.Api.ServerDataPool.Instance;
			if(m_missionDataListCache == null) {
				m_missionDataListCache = serverList.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.SubQuestMissionMasterData) as MultiDataList;
			}
			SubQuestMissionMasterData ret = m_missionDataListCache.Search(mission_id.ToString()) as SubQuestMissionMasterData;
			return ret;
		}
		

		/// <summary>
		/// Follows the same rule as the mission list cache: three fixed slots, nulls kept, built
		/// once.
		/// </summary>
		RewardMasterData[] m_missionRewardListCache;
		public RewardMasterData[] GetMissionRewardList() {
			if (m_missionRewardListCache == null) {
				m_missionRewardListCache = new RewardMasterData[3];
				m_missionRewardListCache[0] = mission_reward_1;
				m_missionRewardListCache[1] = mission_reward_2;
				m_missionRewardListCache[2] = mission_reward_3;
			}
			return m_missionRewardListCache;
		}
		#endregion
		
		#region 初回クリア報酬取得

		/// <summary>
		/// Unlike the mission lists, null rewards are skipped, so indices do not match slot
		/// numbers. Ids 0, 7 and 9 give a two-element array holding rewards 7 and 9.
		/// </summary>
		RewardMasterData[] m_firstRewardListCache;
		public RewardMasterData[] GetFirstRewardList() {
			if (m_firstRewardListCache == null) {
				var list = new List<RewardMasterData>();
				if (first_reward_1 != null) {
					list.Add (first_reward_1);
				}
				if (first_reward_2 != null) {
					list.Add(first_reward_2);
				}
				if (first_reward_3 != null) {
					list.Add(first_reward_3);
				}
				m_firstRewardListCache = list.ToArray();
			}
			return m_firstRewardListCache;
		}

		#endregion 初回クリア報酬取得


		#region 報酬用取得
		/// <summary>
		/// Shared by all instances, like the mission list cache. _GetReward fills it on its first
		/// non-zero id.
		/// </summary>
		static MultiDataList m_rewardDataListCache;
		RewardMasterData _GetReward(int reward_id) {
			
			//　報酬無し
			if (reward_id == 0) {
				return null;
			}
			
			var serverList = Scramble.Lib.Api.ServerDataPool.Instance;
			
			if (m_rewardDataListCache == null) {
				m_rewardDataListCache = serverList.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.RewardMasterData) as MultiDataList;
			}
			RewardMasterData ret = m_rewardDataListCache.Search(reward_id.ToString()) as RewardMasterData;
			return ret;
		}
		
		/// <summary>
		/// Boxes from slots 1 to 3 that resolve to non-null come first. When
		/// is_treasure_box_campaign is set, every campaign box follows, exactly as
		/// campaign_treasure_box_datas returns it.
		/// </summary>
		TreasureBoxMasterData[] m_treasureBoxListCache;
		public TreasureBoxMasterData[] GetTreasureBoxList() {
			if (m_treasureBoxListCache == null) {
				List<TreasureBoxMasterData> list = new List<TreasureBoxMasterData>();
				if (treasure_box_1 != null) {
					list.Add(treasure_box_1);
				}
				if (treasure_box_2 != null) {
					list.Add(treasure_box_2);
				}
				if (treasure_box_3 != null) {
					list.Add(treasure_box_3);
				}
				if (is_treasure_box_campaign) {
					list.AddRange (campaign_treasure_box_datas);
				}
				m_treasureBoxListCache = list.ToArray();
			}
			return m_treasureBoxListCache;
		}
		
		TreasureBoxMasterData _GetTreasureBox(int treasure_box_id) {
			
			//　宝箱無し
			if (treasure_box_id == 0) {
				return null;
			}
			
			var ret = TreasureBoxMasterData.GetWithId(treasure_box_id);
			return ret;
		}
		
		/// <summary>
		/// Concatenates the fixed treasures of boxes 1, 2 and 3 in slot order. Unlike
		/// GetTreasureBoxList, it does not include campaign boxes.
		/// </summary>
		TreasureMasterData[] m_confirmTreasureListCache;
		public TreasureMasterData[] GetComfirmTreasureList() {
			if (m_confirmTreasureListCache == null) {
				List<TreasureMasterData> list = new List<TreasureMasterData>();
				if (confirm_treasure_box_1 != null) {
					list.AddRange(confirm_treasure_box_1);
				}
				if (confirm_treasure_box_2 != null) {
					list.AddRange(confirm_treasure_box_2);
				}
				if (confirm_treasure_box_3 != null) {
					list.AddRange(confirm_treasure_box_3);
				}
			
				m_confirmTreasureListCache = list.ToArray();
			}
			return m_confirmTreasureListCache;
		}

		/// <summary>
		/// Fetches every treasure row whose treasure_box_id matches, then keeps only the fixed
		/// ones. _GetRandomTreasures runs the same search and keeps the rest.
		/// </summary>
		TreasureMasterData[] _GetConfirmTreasures(int treasure_box_id) {
			
			//　宝箱無し
			if (treasure_box_id == 0) {
				return null;
			}
			
			var serverList = Scramble.Lib.Api.ServerDataPool.Instance;
			
			var list = serverList.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
			var reward_list_data = list.SearchAll ("treasure_box_id", treasure_box_id) as TreasureMasterData[];
			var ret = reward_list_data.Where(item => item.is_fixed).ToArray();
			return ret;
		}
		
		/// <summary>
		/// Mirrors GetComfirmTreasureList for the non-fixed rows and is cached the same way.
		/// </summary>
		TreasureMasterData[] m_randomTreasureListCache;
		public TreasureMasterData[] GetRandomTreasureList() {
			if (m_randomTreasureListCache == null) {
				List<TreasureMasterData> list = new List<TreasureMasterData>();
				if (random_treasure_box_1 != null) {
					list.AddRange(random_treasure_box_1);
				}
				if (random_treasure_box_2 != null) {
					list.AddRange(random_treasure_box_2);
				}
				if (random_treasure_box_3 != null) {
					list.AddRange(random_treasure_box_3);
				}
			
				m_randomTreasureListCache = list.ToArray();
			}
			return m_randomTreasureListCache;
		}
		
		TreasureMasterData[] _GetRandomTreasures(int treasure_box_id) {
			
			//　宝箱無し
			if (treasure_box_id == 0) {
				return null;
			}
			
			var serverList = Scramble.Lib.Api.ServerDataPool.Instance;
			
			var list = serverList.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
			var reward_list_data = list.SearchAll ("treasure_box_id", treasure_box_id) as TreasureMasterData[];
			var ret = reward_list_data.Where(item => !item.is_fixed).ToArray();
			return ret;
		}

		/// <summary>
		/// Base costs of 0 are skipped, but every campaign cost is added, zeros included. Example:
		/// costs 100, 0 and 300 with one campaign box costing 50 give [100, 300, 50]. When
		/// is_treasure_box_campaign is set, campaign_treasure_boxes must not be null, or the
		/// foreach throws NullReferenceException.
		/// </summary>
		public int[] GetCampaignCost() {
			var ret = new List<int>();
			if (treasure_box_cost1 != 0) {
				ret.Add(treasure_box_cost1);
			}
			if (treasure_box_cost2 != 0) {
				ret.Add(treasure_box_cost2);
			}
			if (treasure_box_cost3 != 0) {
				ret.Add(treasure_box_cost3);
			}
			if (is_treasure_box_campaign) {
				foreach (var item in campaign_treasure_boxes) {
					ret.Add (item.treasure_box_cost);
				}
			}
			return ret.ToArray ();
		}


		/// <summary>
		/// Returns the ratio of the first campaign box with this id. It returns 0 when there is no
		/// campaign array or no box matches.
		/// </summary>
		public int GetCampaignTreasureBoxRatio (int id) {
			if (campaign_treasure_boxes == null) {
				return 0;
			}
			var item = campaign_treasure_boxes.FirstOrDefault(x => x.treasure_box_id == id);
			if (item == null) {
				return 0;
			}
			return item.treasure_box_ratio;
		}
		
		#endregion
	}
}
