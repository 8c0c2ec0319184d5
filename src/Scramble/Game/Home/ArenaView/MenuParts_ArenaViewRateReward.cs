/*
 * Fills and opens a popup listing what one arena rank awards. It shows win gold with its daily
 * limit, treasure boxes with their campaign costs and ratios, crush-fort rewards when that
 * campaign is on, and card donation request and donation amounts per rarity. Setup activates the
 * popup, destroys the rows made by the previous call, looks up the rank's data, fills each section
 * in turn, and starts OpenFlow. OpenFlow plays the open animation while holding the scroll view at
 * the top. Treasure and fort rows are collected in m_objs so the next Setup can remove them.
 */
namespace Scramble.Game.Home.ArenaView
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using Scramble.Lib.Api;
	using CommonLib.UI.UGUILibrary;
	using Scramble.Lib.Util;
	using Scramble.Game.Common;
	using Scramble.Game.Master;
	using Scramble.Game.World.Common.Detail;

	public class MenuParts_ArenaViewRateReward : MonoBehaviour
	{
		
		[SerializeField]
		private Text m_winRewardGoldText;
		[SerializeField]
		private Text m_countText;
		[SerializeField]
		private Transform m_treasureAnchor;
		[SerializeField]
		private MenuParts_QuestDetailTreasure m_treasurePrefab;
		[SerializeField]
		private GameObject m_fortObj;
		[SerializeField]
		private Transform m_fortAnchor;
		[SerializeField]
		private MenuParts_QuestDetailFort m_fortPrefab;
		[SerializeField]
		private DonationObject[] m_requestList;
		[SerializeField]
		private DonationObject[] m_donatiotList;
		[SerializeField]
		private Text m_donationDailyMaxCountText;
		[SerializeField]
		private ScrollRect m_scrollRect;
		[SerializeField]
		private PopupAnim m_popupAnim;
		[SerializeField]
		private MenuParts_ButtonSwitch m_closeBtn;

		[SerializeField]
		private string m_countStr = "勝利報酬　※1日{0}回まで獲得可能です";

		/// <summary>
		/// The limit is read from the constant master data on first use and then cached. A stored 0
		/// means not yet loaded, so a limit of 0 would be read again on every access.
		/// </summary>
		private int limitCount
		{
			get
			{
				if( m_limitCount != 0 ) return m_limitCount;
				m_limitCount = ConstantMasterData.GetInt( "battle_get_win_gold_day_limit" );
				return m_limitCount;
			}
		}
		private int m_limitCount;

		/// <summary>
		/// This list is null until the first Setup; RemoveObjs replaces it with an empty list
		/// before any row is added.
		/// </summary>
		private List<GameObject> m_objs;

		[System.Serializable]
		private class DonationObject
		{
			[SerializeField]
			public GameObject obj;
			[SerializeField]
			public Text amountText;
		}

		public void Setup( int rank )
		{
			gameObject.SetActive( true );

			RemoveObjs();

			// 必要なマスターを引っ張ってくる
			var list = (ArenaRankDataList)ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ArenaRankData );
			var data = list.GetWithRank( rank );

			SetWinReward( data );
			SetTreasure( data );
			SetCrushFort( data );
			SetDonationText( rank );
			StartCoroutine( OpenFlow() );
		}

		private void SetWinReward( ArenaRankData data )
		{
			m_countText.text = string.Format( m_countStr, limitCount );
			// The "#,0" format inserts group separators, so 12345 is shown as "+12,345".
			m_winRewardGoldText.text = "+" + string.Format( "{0:#,0}", data.win_gold_amount );
		}

		private void SetTreasure( ArenaRankData data )
		{
			var battleReward = BattleRewardData.GetWithID( data.battle_reward_id );
			var treasureMasters = battleReward.GetTreasureBoxMasterDataList();
			var treasureCosts = battleReward.GetCampaignCost();
			var treasureBoxCampaigns = battleReward.campaign_treasure_boxes;

			for( int i=0; i<treasureMasters.Length; i++ )
			{
				var obj = GameObject.Instantiate( m_treasurePrefab.gameObject ) as GameObject;
				var parts = obj.GetComponent<MenuParts_QuestDetailTreasure>();
				int ratio = battleReward.GetCampaignTreasureBoxRatio( treasureMasters[i].id );
				// The campaign cost list may be null or shorter than the box list, and missing
				// entries fall back to 0: with 3 boxes and 2 costs, the third box gets 0.
				var cost = treasureCosts != null && i < treasureCosts.Length ? treasureCosts[i] : 0;
				parts.Setup( treasureMasters[i], cost, battleReward.treasure_box_campaign_ids, i, ratio, battleReward.campaign_cards );
				UGUIUtil.BindTransform(m_treasureAnchor, obj.transform);
				m_objs.Add( obj );
			}
		}

		private void SetCrushFort( ArenaRankData data )
		{
			var battleReward = BattleRewardData.GetWithID( data.battle_reward_id );
			// When the crush-fort campaign is off, the section is hidden and no fort rows are
			// created.
			m_fortObj.SetActive( battleReward.is_crush_fort_campaign );
			if( battleReward.is_crush_fort_campaign )
			{
				var fortIds = battleReward.crush_fort_reward_ids;
				for( int i=0; i<fortIds.Length; i++ )
				{
					var obj = GameObject.Instantiate( m_fortPrefab.gameObject ) as GameObject;
					var parts = obj.GetComponent<MenuParts_QuestDetailFort>();
					parts.Setup( fortIds[i], i );
					UGUIUtil.BindTransform(m_fortAnchor, obj.transform);
					m_objs.Add( obj );
				}
			}
		}

		private void SetDonationText(int rank)
		{
			var data = CardDonationMasterData.GetCardDonationMasterData( rank );

			// The four rarity values are matched to m_requestList by position, so that array may
			// hold at most four entries. A zero amount hides its entry, though its text is still
			// written.
			var request = new List<int>();
			request.Add( data.rarity_1_request_amount );
			request.Add( data.rarity_2_request_amount );
			request.Add( data.rarity_3_request_amount );
			request.Add( data.rarity_4_request_amount );
			for( int i=0; i<m_requestList.Length; i++ )
			{
				m_requestList[i].obj.SetActive( request[i] != 0 );
				m_requestList[i].amountText.text = request[i].ToString();
			}

			// The donation amounts follow the same four-entry, by-position rule as the request
			// amounts above.
			var donation = new List<int>();
			donation.Add( data.rarity_1_donation_amount );
			donation.Add( data.rarity_2_donation_amount );
			donation.Add( data.rarity_3_donation_amount );
			donation.Add( data.rarity_4_donation_amount );
			for( int i=0; i<m_donatiotList.Length; i++ )
			{
				m_donatiotList[i].obj.SetActive( donation[i] != 0 );
				m_donatiotList[i].amountText.text = donation[i].ToString();
			}

			// The daily maximum text is optional; when the field is unassigned it is skipped.
			if( m_donationDailyMaxCountText != null )
				m_donationDailyMaxCountText.text = data.donation_daily_max_count.ToString();
		}

		private void RemoveObjs()
		{
			if( m_objs != null )
				foreach( var obj in m_objs ) DestroyImmediate( obj );
			m_objs = new List<GameObject>();
		}
		
		private IEnumerator OpenFlow()
		{
			var isOpen = false;

			m_popupAnim.Open( () => isOpen = true );

			// The scroll view is disabled for one frame and re-enabled the next. After that it is
			// held at the top each frame until the open animation reports completion.
			yield return null;
			m_scrollRect.gameObject.SetActive( false );
			yield return null;
			m_scrollRect.gameObject.SetActive( true );

			while( !isOpen )
			{
				// In a ScrollRect a vertical normalized position of 1 is the top of the content.
				m_scrollRect.verticalNormalizedPosition = 1f;
				yield return null;
			}
		}

		private void Awake()
		{
			// The close button is wired once in Awake rather than on every Setup, so repeated
			// opens do not stack listeners.
			m_closeBtn.SetOnListener( () => m_popupAnim.Close() );
		}
	}
}
