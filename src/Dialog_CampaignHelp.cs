/*
 * Shows help for one or more campaigns as pages. Setup resolves each id to its CampaignData, fills
 * the title and body for page 0 and builds that page's bonus card list. The prev and next buttons
 * wired in Awake call MovePage to step through the other pages. Each page change passes that
 * page's campaign id to SetBonusCard, which merges the card ids of every matching card campaign
 * entry, destroys the cards built for the previous page and creates new ones.
 */
using CommonLib;
using Scramble.Game.Common;
using Scramble.Lib.Util;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

/// <summary>
/// キャンペーン詳細ダイアログ
/// </summary>
public class Dialog_CampaignHelp : CommonLib.UI.UGUILibrary.DialogBase
{
	[SerializeField] private Text m_titleText;				// タイトル
	[SerializeField] private Text m_detailText;				// 詳細
	[SerializeField] private GameObject m_pageObj;			// ページバー
	[SerializeField] private MenuParts_ButtonSwitch m_prevButton;	// 前ボタン
	[SerializeField] private MenuParts_ButtonSwitch m_nextButton;	// 次ボタン
	[SerializeField] private Button m_closeButton;			// 閉じるボタン

	[SerializeField] private GameObject m_smallListObj;
	[SerializeField] private Transform m_smallListAnchor;
	[SerializeField] private GameObject m_largeListObj;
	[SerializeField] private Transform m_largeListAnchor;
	[SerializeField] private GameObject m_bonusCardPrefab;
	[SerializeField] private ScrollRect m_scrollRect;

	int m_nowPageIndex;
	List<GameObject> m_bonusCardObjs;
	List<CampaignData> m_campaignDatas;			// キャンペーンデータリスト
	/// <summary>
	/// Kept from Setup and filtered per page by campaign_id; when null or empty, SetBonusCard
	/// returns before touching list visibility or existing cards.
	/// </summary>
	CampaignData.CardCampaignData[] m_cardCampaignDatas;			// キャンペーンカードデータ配列

	public void Setup(int[] campaignIds, CampaignData.CardCampaignData[] cardCampaignDatas)
	{
		// 初期化
		this.Init();
		// Reset so a reused dialog starts again from the first page.
		m_nowPageIndex = 0;

		// キャンペーン情報取得
		m_campaignDatas = new List<CampaignData>();
		m_cardCampaignDatas = cardCampaignDatas;
		foreach (int id in campaignIds)
		{
			CampaignData campaignData = CampaignData.GetWithId(id);
			m_campaignDatas.Add(campaignData);
		}

		m_titleText.text = m_campaignDatas[0].help_title;
		m_detailText.text = m_campaignDatas[0].help_text_multiline;

		// カードキャンペーン情報取得
		SetBonusCard(m_campaignDatas[0].id);

		//ページ表示・ボタン有効無効
		m_pageObj.SetActive(1 < m_campaignDatas.Count);
		// Page 0 is shown, so backward is disabled; MovePage recomputes both buttons after each
		// step.
		m_prevButton.SwitchButton(false);
		m_nextButton.SwitchButton(true);
	}

	private void SetBonusCard(int campaignId)
	{
		if(m_cardCampaignDatas == null || m_cardCampaignDatas.Length == 0){
			return;
		}

		int[] cardIds = null;
		// Several entries may share a campaign id; their card ids are joined and then
		// deduplicated, so {5,7} and {7,9} give {5,7,9}.
		CampaignData.CardCampaignData[] targetDatas =  m_cardCampaignDatas.Where(item => item.campaign_id == campaignId).ToArray();
		if(targetDatas != null && targetDatas.Length != 0){
			List<int> busyCardIds = new List<int>();
			foreach(CampaignData.CardCampaignData cardCampaignData in targetDatas){
				busyCardIds.AddRange(cardCampaignData.campaign_card_ids);
			}
			cardIds = busyCardIds.Distinct().ToArray();
		}

		// One to three distinct cards use the small list and four or more use the large one; with
		// no cards both are hidden.
		m_smallListObj.SetActive(cardIds != null && cardIds.Length != 0 && cardIds.Length <= 3);
		m_largeListObj.SetActive(cardIds != null && cardIds.Length != 0 && 3 < cardIds.Length);
		// A value of 1 scrolls back to the top, so a new page does not open mid-list.
		m_scrollRect.verticalNormalizedPosition = 1;

		if(m_bonusCardObjs != null){
			foreach(GameObject go in m_bonusCardObjs){
				// Cards from the previous page are removed at once so they are not laid out
				// alongside the new ones.
				DestroyImmediate(go);
			}
		}
		m_bonusCardObjs = new List<GameObject>();

		if(cardIds == null || cardIds.Length == 0){
			return;
		}

		Transform anchor = cardIds.Length <= 3 ? m_smallListAnchor : m_largeListAnchor;

		// The template is activated so that clones come out active, then deactivated after the
		// loop so the template itself stays hidden.
		m_bonusCardPrefab.SetActive(true);
		foreach(int cardId in cardIds){
			GameObject itemObj = Instantiate(m_bonusCardPrefab);
			Text itemNameText = itemObj.transform.Find("CardName").GetComponent<Text>();
			itemNameText.text = CardMasterData.GetMaster(cardId).name;
			UGUIUtil.BindTransform(anchor, itemObj.transform);
			m_bonusCardObjs.Add(itemObj);
		}

		m_bonusCardPrefab.SetActive(false);
	}

	private void MovePage(bool isNext)
	{
		m_nowPageIndex = isNext ? m_nowPageIndex+1 : m_nowPageIndex-1;
		m_titleText.text = m_campaignDatas[m_nowPageIndex].help_title;
		m_detailText.text = m_campaignDatas[m_nowPageIndex].help_text_multiline;
		SetBonusCard(m_campaignDatas[m_nowPageIndex].id);
		// Prev is enabled on every page except the first and next on every page except the last;
		// with three pages, moving from 1 to 2 leaves prev on and turns next off.
		m_prevButton.SwitchButton(m_nowPageIndex != 0);
		m_nextButton.SwitchButton(m_nowPageIndex != m_campaignDatas.Count - 1);
	}

	#region ボタン
	private void Awake()
	{
		m_prevButton.SetOnListener(()=>{MovePage(false);});
		m_nextButton.SetOnListener(()=>{MovePage(true);});
		m_closeButton.onClick.AddListener(() => { OnClose(null); });
	}
	#endregion
}
