/*
 * Holds one chapter row of the chapter master, keyed by id, with road icon and road position
 * fields besides the common chapter fields. Missing order text is taken from the matching
 * ChapterMasterAllData row found through ServerDataPool. Campaign state is computed lazily. The
 * first read of is_campaign, campaign_ids or campaign_cards walks the chapter's quests, their
 * detail rows and each detail's reward, and all three properties then serve those cached results.
 */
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

		/// <summary>
		/// This stays null when the chapter has no quests, because SetCampaignData assigns the
		/// arrays only inside its non-empty branch. campaignCards behaves the same way.
		/// </summary>
		private int[] campaignIds;

		private CampaignData.CardCampaignData[] campaignCards;

		/// <summary>
		/// One shared flag guards all three campaign properties, so whichever is read first
		/// triggers the single computation. The flag is never cleared, so the results reflect quest
		/// and reward data as it stood at that first read.
		/// </summary>
		private bool isCampaignCache;

		/// <summary>
		/// A null or empty order_text falls back to the text of the full master row with the same
		/// id.
		/// </summary>
		public string order_text_disp
		{
			get
			{
				string result;
				if (this.order_text == null || string.Empty == this.order_text)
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

		/// <summary>
		/// Searches the full chapter list with the id's text. The as cast gives null when no row of
		/// that type is found.
		/// </summary>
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

		private void SetCampaignData()
		{
			List<int> ids = new List<int>();
			List<CampaignData.CardCampaignData> cards = new List<CampaignData.CardCampaignData>();
			ServerDataPool instance = ServerDataPool.Instance;
			// Quests are found by chapter_id and details by quest_id. Null or empty result arrays
			// are skipped at both levels.
			QuestMasterData[] quests = instance.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", this.id) as QuestMasterData[];
			if (quests != null && quests.Length != 0)
			{
				for (int i = 0; i < quests.Length; i++)
				{
					QuestMasterData questMasterData = quests[i];
					QuestDetailMasterData[] details = instance.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", questMasterData.id) as QuestDetailMasterData[];
					if (details != null && details.Length != 0)
					{
						for (int j = 0; j < details.Length; j++)
						{
							QuestDetailMasterData questDetailMasterData = details[j];
							// A detail whose reward lookup returns null contributes nothing to any
							// of the three results.
							QuestRewardMasterData reward = QuestRewardMasterData.GetWithId(questDetailMasterData.quest_reward_id);
							if (reward != null)
							{
								// One campaign or fort-crush campaign reward anywhere in the
								// chapter is enough to set the flag, and nothing sets it back to
								// false.
								if (reward.is_campaign || reward.is_crush_fort_campaign)
								{
									this.isCampaign = true;
								}
								if (reward.campaign_ids != null && reward.campaign_ids.Length != 0)
								{
									int[] campaign_ids = reward.campaign_ids;
									for (int k = 0; k < campaign_ids.Length; k++)
									{
										int item = campaign_ids[k];
										// Ids are de-duplicated across rewards in first-seen
										// order, so rewards with [4,7] and [7,9] give [4,7,9].
										// Cards are appended without de-duplication.
										if (!ids.Contains(item))
										{
											ids.Add(item);
										}
									}
								}
								if (reward.campaign_cards != null && reward.campaign_cards.Length != 0)
								{
									cards.AddRange(reward.campaign_cards);
								}
							}
						}
					}
				}
				this.campaignIds = ids.ToArray();
				this.campaignCards = cards.ToArray();
			}
		}

		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			switch (searchObject)
			{
			default:
				result = false;
				break;
			case "id":
				// "id" expects a string matched against the id's text, while "area_id" expects a
				// boxed int. Any other option returns false.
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
