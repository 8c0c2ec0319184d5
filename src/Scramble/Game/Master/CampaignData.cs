/*
 * Describes one campaign: its type, up to four target modes, help texts, and start and finish
 * times, with enum views over the raw int columns. Static helpers fetch one campaign by id or all
 * of them from ServerDataPool. GetIsCampaignWithTarget checks whether a campaign applies to a
 * given mode.
 */
using Scramble.Lib.Api;
using UnityEngine;
using System.Linq;
using System;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class CampaignData : AbstractData
	{
		[Serializable]
		public class TreasureBoxCampaignData
		{
			[SerializeField]
			public int treasure_box_id;
			
			[SerializeField]
			public int treasure_box_ratio;
			
			[SerializeField]
			public int treasure_box_cost;
		}
		
		public enum eCampaignType : int
		{
			None = 0,
			ChangeTreasureBox = 1,
			ChangeTreasureBoxReward = 2,
			ChangeTreasureBoxOpenCost = 3,
			CrushFortBonus = 4
		}
		
		[Serializable]
		public class CardCampaignData
		{
			[SerializeField]
			public int campaign_id;

			[SerializeField]
			public int[] campaign_card_ids;
		}

		public enum eCampaignTarget : int
		{
			None = 0,
			Quest = 1,
			RateBattle = 2,
			Coliseum = 3,
			Guild = 4
		}

		[SerializeField]
		public int id;

		[SerializeField]
		public int campaign_id;

		[SerializeField]
		public int campaign_type;

		[SerializeField]
		public int target1;

		[SerializeField]
		public int target2;

		[SerializeField]
		public int target3;

		[SerializeField]
		public int target4;
		
		[SerializeField]
		public string description;

		[SerializeField]
		public string help_title;

		[SerializeField]
		public string help_text;
		/// <summary>
		/// Cache for help_text_multiline, filled on first read; once it is set, later changes to
		/// help_text are not seen.
		/// </summary>
		private string m_help_text_multiline;

		[SerializeField]
		public long started_at;
		
		[SerializeField]
		public long finished_at;

        public CampaignData() {}

		public eCampaignType campaign_type_enum
		{
			get
			{
				return (eCampaignType)this.campaign_type;
			}
		}
		
		public eCampaignTarget target1_enum
		{
			get
			{
				return (eCampaignTarget)this.target1;
			}
		}
		
		public eCampaignTarget target2_enum
		{
			get
			{
				return (eCampaignTarget)this.target2;
			}
		}

		public eCampaignTarget target3_enum
		{
			get
			{
				return (eCampaignTarget)this.target3;
			}
		}
		
		public eCampaignTarget target4_enum
		{
			get
			{
				return (eCampaignTarget)this.target4;
			}
		}

		public string help_text_multiline
		{
			get
			{
				// Turns each two-character backslash-n sequence into a real newline, so stored
				// text A\nB becomes two lines. A null help_text returns empty without being
				// cached, so it is checked again on the next read.
				if(m_help_text_multiline == null)
				{
					if (this.help_text == null) { return string.Empty; }
					m_help_text_multiline = this.help_text.Replace("\\n", "\n");
				}

				return m_help_text_multiline;
			}
		}

		/// <summary>
		/// Builds a new four-slot array on each read, in target1 to target4 order; a column holding
		/// 0 appears as None.
		/// </summary>
		public eCampaignTarget[] campaign_target_enum_list
		{get{
			var ret = new eCampaignTarget[4];
			ret[0] = this.target1_enum;
			ret[1] = this.target2_enum;
			ret[2] = this.target3_enum;
			ret[3] = this.target4_enum;
			return ret;
		}}

		public bool GetIsCampaignWithTarget(eCampaignTarget target)
		{
			// True when any of the four slots equals target, so asking for None is true whenever
			// some target column is 0.
			bool result = ( this.campaign_target_enum_list.Where( item => item == target ).Count() > 0 );
			return result;
		}
		
		public static CampaignData GetWithId( int id )
		{
			var GameDataPool = ServerDataPool.Instance;
			var ret = GameDataPool.GetList(ServerDataPool.eDataType.CampaignData).Search(id.ToString()) as CampaignData;
			return ret;
		}

		public static CampaignData[] GetDataAll()
		{
			var GameDataPool = ServerDataPool.Instance;
			var ret = GameDataPool.GetList(ServerDataPool.eDataType.CampaignData).GetDataAll<CampaignData>();
			return ret;
		}
		
		public override string PrimaryKey
		{
			get { return this.id.ToString(); }
		}
		
		/// <summary>
		/// Returns true for every option and object, so any scan through IsMatch matches the first
		/// record it meets.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}
	}
}
