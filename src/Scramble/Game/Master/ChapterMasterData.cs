using Scramble.Lib.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ChapterMasterData : AbstractData
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public int area_id;

		[SerializeField]
		public string name;

		[SerializeField]
		public string value;

		[SerializeField]
		public string description;

		[SerializeField]
		public string image_url;

		[SerializeField]
		public string icon_file_path;

		[SerializeField]
		public int pos_x;

		[SerializeField]
		public int pos_y;

		[SerializeField]
		public string order_text;

		[SerializeField]
		public string road_icon_file_path;

		[SerializeField]
		public int road_pos_x;

		[SerializeField]
		public int road_pos_y;

		[SerializeField]
		public int required_crown;

		private bool isCampaign;

		private int[] campaignIds;

		private CampaignData.CardCampaignData[] campaignCards;

		private bool isCampaignCache;

		/// <summary>
		/// An empty or null order_text falls back to the value on the matching ChapterMasterAllData
		/// row.
		/// </summary>
		public string order_text_disp
		{
			get
			{
				string result;
				bool flag = this.order_text == null || string.Empty == this.order_text;
				if (flag)
				{
					result = this.GetMaster().order_text;
				}
				else
				{
					result = this.order_text;
				}
				return result;
			}
		}

		public ChapterMasterAllData GetMaster()
		{
			ServerDataPool instance = ServerDataPool.Instance;
			return instance.GetList(ServerDataPool.eDataType.ChapterMasterAllData).Search(this.id.ToString()) as ChapterMasterAllData;
		}

		public static ChapterMasterData GetWithId(int id)
		{
			ServerDataPool instance = ServerDataPool.Instance;
			return instance.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(id.ToString()) as ChapterMasterData;
		}

		/// <summary>
		/// The three campaign properties share one cache flag. The first access of any of them
		/// computes all three.
		/// </summary>
		public bool is_campaign
		{
			get
			{
				if (this.isCampaignCache)
				{
					return this.isCampaign;
				}
				this.isCampaignCache = true;
				this.SetCampaignData();
				return this.isCampaign;
			}
		}

		public int[] campaign_ids
		{
			get
			{
				if (this.isCampaignCache)
				{
					return this.campaignIds;
				}
				this.isCampaignCache = true;
				this.SetCampaignData();
				return this.campaignIds;
			}
		}

		public CampaignData.CardCampaignData[] campaign_cards
		{
			get
			{
				if (this.isCampaignCache)
				{
					return this.campaignCards;
				}
				this.isCampaignCache = true;
				this.SetCampaignData();
				return this.campaignCards;
			}
		}

		/// <summary>
		/// Walks chapter, quests, details, then rewards. isCampaign is set if any reward is a
		/// campaign or crush-fort campaign. Campaign ids are deduplicated, but campaign cards are
		/// not.
		/// </summary>
		private void SetCampaignData()
		{
			List<int> list = new List<int>();
			List<CampaignData.CardCampaignData> list2 = new List<CampaignData.CardCampaignData>();
			ServerDataPool instance = ServerDataPool.Instance;
			QuestMasterData[] array = instance.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", this.id) as QuestMasterData[];
			// With no quests the arrays stay null, so campaign_ids and campaign_cards can return
			// null.
			bool flag = array == null || array.Length == 0;
			if (!flag)
			{
				QuestMasterData[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					QuestMasterData questMasterData = array2[i];
					QuestDetailMasterData[] array3 = instance.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", questMasterData.id) as QuestDetailMasterData[];
					bool flag2 = array3 == null || array3.Length == 0;
					if (!flag2)
					{
						QuestDetailMasterData[] array4 = array3;
						for (int j = 0; j < array4.Length; j++)
						{
							QuestDetailMasterData questDetailMasterData = array4[j];
							QuestRewardMasterData withId = QuestRewardMasterData.GetWithId(questDetailMasterData.quest_reward_id);
							bool flag3 = withId == null;
							if (!flag3)
							{
								bool flag4 = withId.is_campaign || withId.is_crush_fort_campaign;
								if (flag4)
								{
									this.isCampaign = true;
								}
								bool flag5 = withId.campaign_ids != null && withId.campaign_ids.Length != 0;
								if (flag5)
								{
									int[] campaign_ids = withId.campaign_ids;
									for (int k = 0; k < campaign_ids.Length; k++)
									{
										int item = campaign_ids[k];
										bool flag6 = !list.Contains(item);
										if (flag6)
										{
											list.Add(item);
										}
									}
								}
								bool flag7 = withId.campaign_cards != null && withId.campaign_cards.Length != 0;
								if (flag7)
								{
									list2.AddRange(withId.campaign_cards);
								}
							}
						}
					}
				}
				this.campaignIds = list.ToArray();
				this.campaignCards = list2.ToArray();
			}
		}

		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}

		/// <summary>
		/// "id" expects a string, and "area_id" expects a boxed int.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			string key;
			switch (key = searchObject)
			{
			default:
				result = false;
				break;
			case "id":
				result = ((string)obj == this.PrimaryKey);
				break;
			case "area_id":
				result = ((int)obj == this.area_id);
				break;
			}
			return result;
		}
	}
}
