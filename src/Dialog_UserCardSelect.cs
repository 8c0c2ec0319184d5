/*
 * Shows the cards a user may offer for a card donation request and reports the one picked.
 * OnStartReadyCR finds the user's arena rank and reads that rank's name and per-rarity request
 * amounts from master data. It then shows only the rarity groups with a positive amount and fills
 * a card list view with cards of those rarities. It wires the buttons, polls until the list's
 * selection window exists so it can style it, and hides limit-break gauges. OnShowFinished moves
 * the list's detail panel onto this dialog. Picking a card invokes the registered callback and
 * closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Game.Common.OutGame.PossessionCardListView;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using Scramble.Game.Common.Card;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common.UI;
using Scramble.Game.Event;
using Scramble.Game.Sound;


public class Dialog_UserCardSelect : CommonLib.UI.UGUILibrary.DialogBase
{
    /// <summary>
    /// Scale and offset applied to the card selection window once the polling loop in
    /// OnStartReadyCR finds it.
    /// </summary>
    public float cadrPanel_scale = 1.0f;
    public Vector3 cadrPanel_posOffset = Vector3.zero;

    /// <summary>
    /// Set through SetOnSelectCardEvent; if it is unset when a card is picked, the dialog only
    /// closes.
    /// </summary>
    public System.Action<CardView> OnSelectCardEvent { get; private set; }

    public Text title;
    public Text userDonateCount_bronzeCard;
    public Text userDonateCount_silverCard;
    public Text userDonateCount_goldCard;
    public Text userDonateCount_legendCard;


    public GameObject userDonateCount_bronzeCard_Group;
    public GameObject userDonateCount_silverCard_Group;
    public GameObject userDonateCount_goldCard_Group;
    public GameObject userDonateCount_legendCard_Group;

    public Text txt_arena_name;
    public Button btnHelp;
    public Button btnClose;

    /// CardListViewのMaskオブジェクトのキャッシュ
    public Mask CardListViewMask;

    /// CardListViewのプレハブ参照
    public PossessionCardListView cardListViewPrefabRef;

    /// <summary>
    /// CardListViewの参照
    /// </summary>
    private PossessionCardListView cardListView;

    /// <summary>
    /// CardListViewのtransformの参照
    /// </summary>
    private RectTransform cardListViewRectTrans;

    /// <summary>
    /// Added to the list's top position: with a top pivot, anchored y is half the mask height plus
    /// this value, e.g. a 600-high mask gives 290.
    /// </summary>
    public float cardListViewYOffset = -10;

    public Scrollbar scrollbar_cardListView;
    /// <summary>
    /// Copied onto the list's CustomScrollRect in the polling loop.
    /// </summary>
    public float cadrPanel_tolleranceTopHeight;


    /// <summary>
    /// Each amount defaults to 1 and is kept when no donation row matches the rank, so all four
    /// rarity groups then show and every rarity is listed.
    /// </summary>
    int bronzeCardCount = 1;
    int sliverCardCount = 1;
    int goldCardCount = 1;
    int legendCardCount = 1;
  

    CustomScrollRect scrollView;

    public override System.Collections.IEnumerator OnStartReadyCR()
    {
        int userAreaRank = GuildBase.GetMyUserData().arena_rank;
        AbstractList arenaRankDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArenaRankData);
        ArenaRankData myArenaRankData = arenaRankDatas.GetData<ArenaRankData>(
            (obj) =>
            {
                var data = obj as ArenaRankData;
                return data.rank == userAreaRank;
            });

        // An unmatched rank leaves the arena name empty, while the request label still shows.
        string arenaName = myArenaRankData == null ? string.Empty : myArenaRankData.name;
        txt_arena_name.text = string.Format("{0}　<color=\"#ffd554\">リクエスト可能枚数</color>　",
          arenaName);

        
        // The cast yields null if the pooled list is another type, in which case the default
        // amounts stay.
        MultiDataList cardDonationDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardDonationMasterData) as MultiDataList;
        if (cardDonationDatas != null)
        {
            CardDonationMasterData cardDonationData = cardDonationDatas.GetData<CardDonationMasterData>((obj) =>
            {
                var data = obj as CardDonationMasterData;
                return data.rank == userAreaRank;
            });

            if (cardDonationData != null)
            {
                this.bronzeCardCount = cardDonationData.rarity_1_request_amount;
                this.sliverCardCount = cardDonationData.rarity_2_request_amount;
                this.goldCardCount = cardDonationData.rarity_3_request_amount;
                this.legendCardCount = cardDonationData.rarity_4_request_amount;
            }
        }

        userDonateCount_bronzeCard.text = "ｘ" + bronzeCardCount.ToString();
        userDonateCount_silverCard.text = "ｘ" + sliverCardCount.ToString();
        userDonateCount_goldCard.text = "ｘ" + goldCardCount.ToString();
        userDonateCount_legendCard.text = "ｘ" + legendCardCount.ToString();

        // Groups with zero or negative amounts are hidden; GetPossessionCards_Donate applies the
        // same positive test, so hidden rarities never appear in the list.
        userDonateCount_bronzeCard_Group.SetActive(bronzeCardCount > 0);
        userDonateCount_silverCard_Group.SetActive(sliverCardCount > 0);
        userDonateCount_goldCard_Group.SetActive(goldCardCount > 0);
        userDonateCount_legendCard_Group.SetActive(legendCardCount > 0);

        // Must run before Init, which needs the list view instance.
        CreateCardListViewInstance();

        cardListView.Init(GetPossessionCards_Donate(), true);

        btnClose.onClick.AddListener(() => { this.OnClose(btnClose.gameObject); });
        btnHelp.onClick.AddListener(OnClickHelp);
        cardListView.onClickSelect.AddListener(OnSelectCard);

        // Polls once per frame until the plate and its selection window exist. After 100 frames it
        // gives up, and the window is left unstyled.
        var frame = 0;
        while (true)
        {
			if(cardListView != null && cardListView.possessionPlate != null && cardListView.possessionPlate.cardSelectWindow != null)
			{	
				cardListView.GetComponent<CustomScrollRect>().tolleranceTopHeight = cadrPanel_tolleranceTopHeight;
				// Shifts the plate 25 units right; this runs once because the loop breaks right
				// after.
				cardListView.possessionPlate.cachedRectTransform.anchoredPosition += new Vector2(25, 0);
				cardListView.possessionPlate.cardSelectWindow.SetSelectButtonText("選択");
				cardListView.possessionPlate.cardSelectWindow.transform.localScale = Vector3.one * this.cadrPanel_scale;
				cardListView.possessionPlate.cardSelectWindow.posOffset = this.cadrPanel_posOffset;
				break;
			}

            yield return null;
            frame++;	
            if (frame > 100)
            {
                break;
            }
        }

        // One more frame passes before the card views are searched.
        yield return null;

        // A single pass hides every limit-break gauge part on the card views present now; cards
        // created later are not touched.
        foreach(var cv in cardListView.GetComponentsInChildren<CardView>())
        {
            for (int i = (cv.cardParts.Count - 1); i >= 0; i--)
            {
                if (cv.cardParts[i] is Scramble.Game.Common.Card.Parts.LimitBreakGauge)
                {
                    cv.cardParts[i].gameObject.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the user's cards whose rarity has a positive request amount, ordered by ascending
    /// rarity value. The amounts must already be loaded, so it is called after they are read.
    /// </summary>
    UserCardData[] GetPossessionCards_Donate()
    {
        UserMyDeckList myDeckDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
        int activeDeckId = myDeckDataList.GetActiveDeckId();

        List<UserCardData> cardInDeck = new List<UserCardData>(myDeckDataList.GetDeck(activeDeckId).GetCardList());

        UserCardData[] userCardDatas = myDeckDataList.GetUserCardAll();
        userCardDatas = userCardDatas.Where(
            (item) => {
                // For example, amounts 2, 0, 1, 0 keep only NORMAL and SUPERRARE cards.
                return (this.bronzeCardCount > 0 && item.rarity == CardMasterData.eRarity.NORMAL)
                || (this.sliverCardCount > 0 && item.rarity == CardMasterData.eRarity.RARE)
                || (this.goldCardCount > 0 && item.rarity == CardMasterData.eRarity.SUPERRARE)
                || (this.legendCardCount > 0 && item.rarity == CardMasterData.eRarity.ULTIMATERARE);
                
            }).ToArray();


        List<UserCardData> cards = new List<UserCardData>(userCardDatas);
        // List.Sort is not stable, so cards of equal rarity have no defined order among
        // themselves.
        cards.Sort((a, b) =>
        {
            return (int)a.rarity - (int)b.rarity;
        }
        );

        return cards.ToArray();
    }

    /// <summary>
    /// Uses the list view created in OnStartReadyCR, so it relies on that having run first.
    /// </summary>
    protected override void OnShowFinished()
    {
        this.InitCardDetailUI();
    }

    public void InitCardDetailUI()
    {
        ShareParts_ServantDetailStatusInstance detailStatus = cardListView.detailStatus;
        // Moving the panel under the dialog takes it out of the masked list hierarchy, so the mask
        // no longer clips it.
        detailStatus.transform.SetParent(this.transform);
        detailStatus.transform.localScale = Vector3.one;
        detailStatus.transform.localEulerAngles = Vector3.zero;
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        // Offsets by minus half the screen size, e.g. 1920x1080 gives (-960, -540).
        detailStatus.transform.localPosition = new Vector3(-screenSize.x / 2.0f, -screenSize.y / 2.0f, 0.0f);
    }

    private void CreateCardListViewInstance()
    {
        // Created once; later calls keep the existing instance.
        if (cardListView == null)
        {
            cardListView = Instantiate(cardListViewPrefabRef);
            cardListView.transform.SetParent(CardListViewMask.transform);
            cardListView.transform.localScale = Vector3.one;
            cardListView.transform.localEulerAngles = Vector3.zero;
            cardListView.transform.localPosition = Vector3.zero;
            cardListViewRectTrans = cardListView.GetComponent<RectTransform>();
            cardListViewRectTrans.anchoredPosition = Vector3.zero;
            // Centered anchors with a top-center pivot and the mask's size put the list's top edge
            // at the mask's top plus cardListViewYOffset, e.g. mask height 600 and offset -10 give
            // y 290, 10 units below the top.
            cardListViewRectTrans.anchorMin = Vector2.one * 0.5f;
            cardListViewRectTrans.anchorMax = Vector2.one * 0.5f;
            cardListViewRectTrans.pivot = new Vector2(0.5f, 1.0f);
            cardListViewRectTrans.SetWidth(CardListViewMask.rectTransform.sizeDelta.x);
            cardListViewRectTrans.SetHeight(CardListViewMask.rectTransform.sizeDelta.y);
            cardListViewRectTrans.anchoredPosition = new Vector2(0.0f, CardListViewMask.rectTransform.sizeDelta.y / 2.0f + cardListViewYOffset);

            // ScrollViewの初期化
            scrollView = cardListViewRectTrans.GetComponent<CustomScrollRect>();
            // The scroll rect drives this dialog's scrollbar and uses its own rect as the
            // viewport.
            scrollView.verticalScrollbar = this.scrollbar_cardListView;
            scrollView.viewport = cardListViewRectTrans;
        }
    }

    private void OnClickHelp()
    {
        ScrambleDialogUtil.ShowDialog_UserCardSelectHelp();
    }

    /// <summary>
    /// Invokes the registered callback before closing, so the card view is handed over while the
    /// dialog still exists.
    /// </summary>
    private void OnSelectCard(CardView cardView)
    {
        if (OnSelectCardEvent != null)
        {
            OnSelectCardEvent(cardView);
        }

        OnClose(null);
    }

    public void SetOnSelectCardEvent(System.Action<CardView> pOnSelectCardEvent)
    {
        OnSelectCardEvent = pOnSelectCardEvent;
    }
}
