/*
 * Holds area master records and resolves them through the shared ServerDataPool, which keeps one
 * list per data type. An area finds its AreaMasterAllData record for fallback display text. It
 * also lazily walks its chapters, quests, quest details and quest rewards to gather campaign
 * flags, ids and cards. AreaMasterList is the pool list for this type: it answers key, id and
 * world_id searches by dictionary key or by linear scan, and can reorder its entries by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class AreaMasterData : AbstractData
	{
		[SerializeField]
		public int		id;
		[SerializeField]
		public int		world_id;
		[SerializeField]
		public string	name;
		[SerializeField]
		public string	value;
		[SerializeField]
		public string	description;
		[SerializeField]
		public string	image_url;
		[SerializeField]
		public string	icon_file_path;
		[SerializeField]
		public int		pos_x;
		[SerializeField]
		public int		pos_y;
		[SerializeField]
		public string	order_text;

		/// <summary>
		/// Results of SetCampaignData; isCampaignCache records that the walk has run and is shared
		/// by all three campaign properties.
		/// </summary>
		private bool isCampaign;
		private int[] campaignIds;
		private CampaignData.CardCampaignData[] campaignCards;
		private bool isCampaignCache;

		public AreaMasterData() {}

		/// <summary>
		/// Falls back to the AreaMasterAllData record's order_text when this one is null or empty:
		/// an empty value here with "B" on that record returns "B".
		/// </summary>
		public string order_text_disp {
			get{
				return (order_text == null || order_text == string.Empty) ? GetMaster().order_text : order_text;
			}
		}

		public AreaMasterAllData GetMaster() {
			ServerDataPool	pool = ServerDataPool.Instance;
			AreaMasterAllData	data = pool.GetList(ServerDataPool.eDataType.AreaMasterAllData).Search(id.ToString()) as AreaMasterAllData;
			return data;
		}

		public static AreaMasterData GetWithId(int id) {
			ServerDataPool	pool = ServerDataPool.Instance;
			AreaMasterData	data = pool.GetList(ServerDataPool.eDataType.AreaMasterData).Search(id.ToString()) as AreaMasterData;
			return data;
		}

		/// <summary>
		/// An id of 0 takes the entry at index 0 of the area list as a default; otherwise the id's
		/// string form is searched, and pos_x 120 with pos_y 40 gives (120, 40).
		/// </summary>
		public static Vector2 GetPos(int id) {
			ServerDataPool	pool = ServerDataPool.Instance;
			if ( id == 0 ) {
				AreaMasterData	temp = pool.GetList(ServerDataPool.eDataType.AreaMasterData).GetAtIdx(0) as AreaMasterData;
				id = temp.id;
			}
			AreaMasterData	data = pool.GetList(ServerDataPool.eDataType.AreaMasterData).Search(id.ToString()) as AreaMasterData;
			Vector2 pos = new Vector2(data.pos_x, data.pos_y);
			return pos;
		}
		
		/// <summary>
		/// The flag is set before SetCampaignData runs and never cleared, so the walk happens at
		/// most once per instance, whichever campaign property is read first.
		/// </summary>
		public bool is_campaign {
			get {

				// 一度キャッシュしてたらそっちを返す
				if(isCampaignCache) { 
					return isCampaign;
				}
	
				isCampaignCache = true;
			
				SetCampaignData();

				return isCampaign;

			}				
		}	

		public int[] campaign_ids { 
			get {

				// 一度キャッシュしてたらそっちを返す
				if(isCampaignCache) { 
					return campaignIds;
				}
		
				isCampaignCache = true;

				SetCampaignData();
				
				return campaignIds;

			}				
		}		
		public CampaignData.CardCampaignData[] campaign_cards { 
			get {
		
				// 一度キャッシュしてたらそっちを返す
				if(isCampaignCache) { 
					return campaignCards;
				}

				isCampaignCache = true;
				
				SetCampaignData();

				return campaignCards;
		
			}				
		}

		/// <summary>
		/// Walks area to chapters by area_id, each chapter to quests by chapter_id, each quest to
		/// details by quest_id, and each detail to its reward. Empty levels are skipped, and
		/// isCampaign turns true on any campaign or crush-fort reward.
		/// </summary>
		private void SetCampaignData() {
			List<int>     ids   = new List<int>();	
			List<CampaignData.CardCampaignData> cards = new List<CampaignData.CardCampaignData>();
			ServerDataPool pool = ServerDataPool.Instance;
			ChapterMasterData[] chapters = pool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", id) as ChapterMasterData[];

			// Returning here leaves both arrays unassigned, so for an area without chapters
			// campaign_ids and campaign_cards stay null.
			if( chapters == null || chapters.Length == 0) return;

			foreach (ChapterMasterData chapter in chapters) {
					// チャプターに属するクエストを探索
					QuestMasterData[] quests = pool.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", chapter.id) as QuestMasterData[];
					 
					if(quests == null || quests.Length == 0)  continue;

					foreach (QuestMasterData quest in quests) {
					   	// クエストに属するクエスト詳細を探索
						QuestDetailMasterData[] details = pool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", quest.id) as QuestDetailMasterData[];

						if(details == null || details.Length == 0)  continue;

						foreach (QuestDetailMasterData detail in details) {
						   QuestRewardMasterData reward = QuestRewardMasterData.GetWithId(detail.quest_reward_id);

						   if(reward == null)  continue;
							if(reward.is_campaign || reward.is_crush_fort_campaign) { 
						       isCampaign = true;
							}
							
						   // Ids stay unique across rewards: reward lists [3, 5] and [5, 8] give
						   // [3, 5, 8].
						   if(reward.campaign_ids != null && reward.campaign_ids.Length != 0) {
					   			foreach(int id in reward.campaign_ids) {
									if(!ids.Contains(id)) { 
								   		ids.Add(id);
									}	
								}
						   }

						   // Cards get no duplicate check, so a card listed by two rewards appears
						   // twice.
						   if(reward.campaign_cards != null && reward.campaign_cards.Length != 0) {
							   cards.AddRange(reward.campaign_cards);
						   }		
						}
					}
			}

			// Assigned only once the walk ends, so chapters that yield no rewards produce empty
			// arrays rather than null.
			campaignIds   = ids.ToArray();
			campaignCards = cards.ToArray();
		}


        public override string PrimaryKey { get { return id.ToString(); } }
        
		/// <summary>
		/// The "id" option expects a string compared with PrimaryKey and "world_id" expects an int;
		/// a value of the other type throws InvalidCastException, and any other option returns
		/// false.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			switch( searchObject ){
			case "id":
				return (string)obj == PrimaryKey;
			case "world_id":
				return (int)obj == world_id;
			}
			return false;
		}	
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//	データリスト
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public class AreaMasterList : AbstractList
	{
		public AreaMasterList() {}

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// "key" reads the entry stored under the int's string form, "id" and "world_id" return the
		/// first match in enumeration order, and any other option yields null.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			AreaMasterData data = new AreaMasterData();
			switch (searchOption) {
			case "key":
				data = GetDataAtKey((int)searchObject);
				break;
			case "id":
			case "world_id":
				data = GetData(searchOption, searchObject);
				break;
				
			default:
				data = null;
				break;
			}
			
			return data;
		}
		
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			AreaMasterData[] datas;
			switch (searchOption)
			{
			case "id":
			case "world_id":
				datas = GetDatas(searchOption, searchObject);
				break;
			default:
				datas = null;
				break;
			}
			
			return datas;
		}
		
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			// Sorts a copy, since the dictionary is cleared before being refilled from it; options
			// other than id leave it as is.
			List<KeyValuePair<string, AbstractData>> sortedList = new List<KeyValuePair<string, AbstractData>>(dictionary);
			switch (sortOption) {
			case "id":
				if (sortType == ServerDataPool.eSortType.DescendingOrder) {
					sortedList.Sort (IdDescCompare);
				} else {
					sortedList.Sort (IdAsceCompare);
				}
				dictionary.Clear();
				foreach (KeyValuePair<string, AbstractData> kv in sortedList) {
					dictionary.Add(kv.Key, kv.Value);
				}
				break;
				
			default:
				break;
			}
		}

		private AreaMasterData GetDataAtKey(int key) { 
			return (AreaMasterData)dictionary[key.ToString()];
		}

		/// <summary>
		/// When nothing matches, null is returned.
		/// </summary>
		private AreaMasterData GetData(string searchOption, object searchObject)
		{
			AreaMasterData data = new AreaMasterData();
			foreach (KeyValuePair<string, AbstractData> d in dictionary)
			{
				data = (AreaMasterData)d.Value;
				if (data.IsMatch(searchOption, searchObject))
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// The array starts empty and grows by one per match; with no match it stays empty.
		/// </summary>
		private AreaMasterData[] GetDatas(string searchOption, object searchObject)
		{
			AreaMasterData[] datas = new AreaMasterData[0];
			int i = 0;
			foreach (KeyValuePair<string, AbstractData> d in dictionary)
			{
				AbstractData abstractData = d.Value;
				if (((AreaMasterData)abstractData).IsMatch(searchOption, searchObject))
				{
					if (datas.Length <= i + 1)
					{
						System.Array.Resize(ref datas, i+1);
					}
					
					datas[i] = ((AreaMasterData)abstractData);
					i++;
				}
			}
			return datas;
		}
		
        /// <summary>
        /// Ids 4 and 9 give 9 - 4 = 5, placing 9 first; the ascending compare below swaps the
        /// operands.
        /// </summary>
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2) {
            return ((AreaMasterData)arg2.Value).id - ((AreaMasterData)arg1.Value).id;
        }    
        
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2) {
            return ((AreaMasterData)arg1.Value).id - ((AreaMasterData)arg2.Value).id;
        }     
        
     }
}
