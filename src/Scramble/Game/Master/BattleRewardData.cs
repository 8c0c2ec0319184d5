using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;

#if ENABLE_LOG
	using UniLinq;
#endif

namespace Scramble.Game.Master
{
	[Serializable]
	public class BattleRewardData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public string description;
		[SerializeField] public int treasure_box_id1;
		[SerializeField] public int treasure_box_ratio1;
		[SerializeField] public int treasure_box_cost1;
		[SerializeField] public int treasure_box_id2;
		[SerializeField] public int treasure_box_ratio2;
		[SerializeField] public int treasure_box_cost2;
		[SerializeField] public int treasure_box_id3;
		[SerializeField] public int treasure_box_ratio3;
		[SerializeField] public int treasure_box_cost3;

		[SerializeField] public bool is_campaign;
		[SerializeField] public int[] campaign_ids;
		[SerializeField] public CampaignData.CardCampaignData[] campaign_cards;

		[SerializeField] public bool is_treasure_box_campaign;
		[SerializeField] public CampaignData.TreasureBoxCampaignData[] campaign_treasure_boxes;

		[SerializeField] public bool is_crush_fort_campaign;
		[SerializeField] public CrushFortBonusData[] crush_fort_bonuses;

		private TreasureMasterData[] m_treasureListCache;		// 報酬リストキャッシュ
		
		#region iprimarykey_interface

		/// <summary>
		/// プライマリーキーのドメイン
		/// </summary>
		public override string PrimaryKey
		{
			get 
			{
				return id.ToString();
			}
		}

		#endregion

		public TreasureMasterData[] treasure_box_1 { get { return _GetTreasures(treasure_box_id1); } }
		public TreasureMasterData[] treasure_box_2 { get { return _GetTreasures(treasure_box_id2); } }
		public TreasureMasterData[] treasure_box_3 { get { return _GetTreasures(treasure_box_id3); } }

		[SerializeField]
		public int[] campaign_card_ids
		{
			get
			{
				var ret = new List<int>();
				if (campaign_cards != null && campaign_cards.Length > 0)
				{
					foreach (var item in campaign_cards)
					{
						ret.AddRange(item.campaign_card_ids);
					}
				}
				return ret.Distinct().ToArray();
			}
		}

		public TreasureBoxMasterData[] campaign_treasure_box_datas
		{
			get
			{
				var ret = new List<TreasureBoxMasterData>();
				if (campaign_treasure_boxes!=null && campaign_treasure_boxes.Length > 0)
				{
					foreach (var item in campaign_treasure_boxes)
					{
						ret.Add(TreasureBoxMasterData.GetWithId(item.treasure_box_id));
					}
				}
				return ret.ToArray();
			}
		}

		public int[] crush_fort_reward_ids
		{
			get
			{
				return CrushFortBonusData.GetRewardIds(crush_fort_bonuses);
			}
		}



		/// <summary>
		/// ID検索
		/// </summary>
		public static BattleRewardData GetWithID(int id)
		{
			var pool = ServerDataPool.Instance;
			var search = pool.GetList(ServerDataPool.eDataType.BattleRewardData).Search(id.ToString()) as BattleRewardData;
			return search;
		}


		public TreasureBoxMasterData[] GetTreasureBoxMasterDataList()
		{
			var ret = new List<TreasureBoxMasterData>();
			if (treasure_box_id1!=0) ret.Add(TreasureBoxMasterData.GetWithId(treasure_box_id1));
			if (treasure_box_id2!=0) ret.Add(TreasureBoxMasterData.GetWithId(treasure_box_id2));
			if (treasure_box_id3!=0) ret.Add(TreasureBoxMasterData.GetWithId(treasure_box_id3));
			if (is_treasure_box_campaign) ret.AddRange(campaign_treasure_box_datas);
			return ret.ToArray();
		}


		public int[] GetCampaignCost()
		{
			var ret = new int[3];
			ret[0] = treasure_box_cost1;
			ret[1] = treasure_box_cost2;
			ret[2] = treasure_box_cost3;
			return ret;
		}

		#region routien_API

		/// <summary>
		/// マッチング判定、指定の項目と比較
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;

			switch (searchObject)
			{
				case "id":
					result = (((int)obj == id)) ? true : false;
					break;
			}

			return result;
		}

		#endregion

		#region setting_getting_API

		/**
		 * 宝箱から抽選し得る報酬
		 */
		private TreasureMasterData[] _GetTreasures(int treasure_box_id)
		{
			if (treasure_box_id == 0) return null;
			var pool = ServerDataPool.Instance;
			var list = pool.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
			var datas = list.SearchAll("treasure_box_id",treasure_box_id) as TreasureMasterData[];
			return datas;
		}

		public TreasureMasterData[] GetTreasureList()
		{
			if (m_treasureListCache == null)
			{
				var treasureList = new List<TreasureMasterData>();
				if (treasure_box_1 != null)
				{
					treasureList.AddRange(treasure_box_1);
				}
				if (treasure_box_2 != null)
				{
					treasureList.AddRange(treasure_box_2);
				}
				if (treasure_box_3 != null)
				{
					treasureList.AddRange(treasure_box_3);
				}
				m_treasureListCache = treasureList.ToArray();
			}
			return m_treasureListCache;
		}

		public int GetCampaignTreasureBoxRatio(int id)
		{
			if (campaign_treasure_boxes == null) return 0;

			var data = campaign_treasure_boxes.FirstOrDefault(x => x.treasure_box_id == id);
			if (data == null) return 0;
			return data.treasure_box_ratio;
		}

		public int[] treasure_box_campaign_ids
		{
			get
			{
				if (campaign_ids == null||campaign_ids.Length<=0) return null;
			
				var list = new List<CampaignData>();

				for (int i = 0; i < campaign_ids.Length; ++i)
				{
					var campaign_id = campaign_ids[i];
					var campaignInstance = CampaignData.GetWithId(campaign_id);
					list.Add(campaignInstance);
				}
		
				return list.Where(item=>item.campaign_type_enum != CampaignData.eCampaignType.CrushFortBonus).Select(item=>item.id).ToArray();
			}
		}

		#endregion
	}
}
