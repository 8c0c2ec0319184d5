/*
 * Shows a floating pop-up for one card chosen from a possession card list. Open copies the card
 * into the window's own CardView and fills up to three parameter rows. It moves the background and
 * info panels to the left or right anchors, and turns on a power-up effect when materials, gold
 * and level allow it. Visibility goes through a CanvasGroup, so the object stays active and Update
 * can keep a mask aligned with the list's scroll content. The select and detail buttons close the
 * window and raise events that carry the list's card view, not the window's copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.UI;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Common.OutGame.PossessionCardListView
{
  public class CardSelectWindow : MonoBehaviour
  {
    [SerializeField]
    private RectTransform m_bg;
    [SerializeField]
    private RectTransform m_blackMask;
    [SerializeField]
    private RectTransform m_info;
    [SerializeField]
    private RectTransform m_cardAnchor;
    [SerializeField]
    private CanvasGroup m_canvasGroup;
    [SerializeField]
    private List<Text> m_paramaterNames;
    [SerializeField]
    private List<Text> m_parameterValues;
    [SerializeField]
    private Button m_selectButton;
    [SerializeField]
    private Button m_detailButton;
    [SerializeField]
    private Button m_cardButton;

    [SerializeField]
    private GameObject m_PowerUpEffect;
    [SerializeField]
    private Text m_DescriptionPowerUpButtonText;

    /// <summary>
    /// Left and right anchor pairs; Open reparents m_bg and m_info under one of them, keeping their
    /// local layout.
    /// </summary>
    [SerializeField]
    private CardSelectWindow.Layout m_leftLayout;
    [SerializeField]
    private CardSelectWindow.Layout m_rightLayout;

    /// <summary>
    /// Card view drawn inside the window, assigned by OnInstanceCardView; each Open rebuilds it
    /// from the chosen card's data.
    /// </summary>
    private CardView m_card;
    /// <summary>
    /// The list's card view passed to Open; the select and detail events hand this one to
    /// listeners.
    /// </summary>
    private CardView m_cacheCardView;
    private GameObject m_cachedGameObject;
    private Transform m_cachedTransform;
    private RectTransform m_cachedRectTransform;

    /// <summary>
    /// World-space offset added to the chosen card's position when Open places the window.
    /// </summary>
    public Vector3 posOffset = Vector3.zero;

    public CardView card => this.m_card;

    private PossessionPlate m_possessionPlate { get; set; }

    private ScrollRect m_possessionPlateScrollRect { get; set; }

    public GameObject cachedGameObject
    {
      get
      {
        if (this.m_cachedGameObject == null)
          this.m_cachedGameObject = this.gameObject;
        return this.m_cachedGameObject;
      }
    }

    public Transform cachedTransform
    {
      get
      {
        if (this.m_cachedTransform == null)
          this.m_cachedTransform = this.transform;
        return this.m_cachedTransform;
      }
    }

    public RectTransform cachedRectTransform
    {
      get
      {
        if (this.m_cachedRectTransform == null)
          this.m_cachedRectTransform = this.GetComponent<RectTransform>();
        return this.m_cachedRectTransform;
      }
    }

    public CardSelectWindow.CardClickEvent onClickSelect { get; private set; }

    public CardSelectWindow.CardClickEvent onClickDetail { get; private set; }

    private void Awake()
    {
      this.m_cachedGameObject = this.gameObject;
      this.m_cachedTransform = this.transform;
      // Overwrites any serialized CanvasGroup with the one on this GameObject, which SetVisible
      // then depends on.
      this.m_canvasGroup = this.GetComponent<CanvasGroup>();
      this.onClickSelect = new CardSelectWindow.CardClickEvent();
      this.onClickDetail = new CardSelectWindow.CardClickEvent();
      this.SetVisible(false);
    }

    private void Start()
    {
    }

    private void Update()
    {
      // With no mask assigned, looks up a child named "bg" each frame until one is found.
      if (this.m_blackMask == null)
      {
        Transform child = this.transform.Find("bg");
        if (child != null)
          this.m_blackMask = child.GetComponent<RectTransform>();
      }
      // Nothing to align until Open has supplied the list's scroll rect.
      if (this.m_blackMask == null || this.m_possessionPlateScrollRect == null)
        return;
      // Example: content anchored y 300 and window anchored y -500 give mask y = -300 + 500 = 200,
      // so the mask moves against both the scroll offset and the window's own offset.
      this.m_blackMask.anchoredPosition = new Vector2(0.0f, -this.m_possessionPlateScrollRect.content.anchoredPosition.y - this.GetComponent<RectTransform>().anchoredPosition.y);
    }

    public void OnInstanceCardView(GameObject go)
    {
      this.m_card = go.GetComponent<CardView>();
    }

    /// <summary>
    /// Hiding through the CanvasGroup keeps the GameObject active, so Update still runs while the
    /// window is invisible and lets clicks pass through.
    /// </summary>
    private void SetVisible(bool value)
    {
      this.m_canvasGroup.alpha = value ? 1f : 0.0f;
      this.m_canvasGroup.interactable = value;
      this.m_canvasGroup.blocksRaycasts = value;
    }

    public void Open(CardView card, bool enableSelectButton, bool isDetailOnly, PossessionPlate possessionPlateRef)
    {
      this.m_possessionPlate = possessionPlateRef;
      // Stored so Update can read the scroll content's position every frame.
      this.m_possessionPlateScrollRect = this.m_possessionPlate.GetLoopScrollGroup().scrollRect.GetComponent<ScrollRect>();
      this.m_cacheCardView = card;
      this.m_selectButton.interactable = enableSelectButton;
      this.SetVisible(true);
      this.m_cachedTransform.position = card.cachedRectTransform.position + this.posOffset;
      // GetComponentInParent checks the parent itself first, so this is normally half the parent's
      // own width.
      float halfParentWidth = this.transform.parent.GetComponentInParent<RectTransform>().sizeDelta.x / 2f;
      // Past the midpoint the left anchors are used, otherwise the right ones; e.g. parent width
      // 1000 gives 500, and an anchored x of 620 picks the left layout.
      if (halfParentWidth < this.cachedRectTransform.anchoredPosition.x)
      {
        this.m_bg.SetParent(this.m_leftLayout.bgAnchor, false);
        this.m_info.SetParent(this.m_leftLayout.infoAnchor, false);
      }
      else
      {
        this.m_bg.SetParent(this.m_rightLayout.bgAnchor, false);
        this.m_info.SetParent(this.m_rightLayout.infoAnchor, false);
      }
      // The window's copy is rebuilt from the chosen card's data with no sprite, then both tints
      // are forced to white whatever state the setup left.
      this.m_card.Setup(card.userCardData, (Sprite) null, false);
      this.m_card.card.image.color = Color.white;
      this.m_card.card.frameImage.color = Color.white;
      CardMasterData cardMasterData = card.cardMasterData;
      // Parameters are looked up by master id for slots 1 to 3; a missing slot blanks both its
      // name and value instead of failing.
      UnitCardParameterData param1 = UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(cardMasterData.id, 1);
      UnitCardParameterData param2 = UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(cardMasterData.id, 2);
      UnitCardParameterData param3 = UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(cardMasterData.id, 3);
      this.m_paramaterNames[0].text = param1 == null ? string.Empty : param1.title;
      this.m_parameterValues[0].text = param1 == null ? string.Empty : param1.GetParameter(card.userCardData.level, 25);
      this.m_paramaterNames[1].text = param2 == null ? string.Empty : param2.title;
      this.m_parameterValues[1].text = param2 == null ? string.Empty : param2.GetParameter(card.userCardData.level, 25);
      this.m_paramaterNames[2].text = param3 == null ? string.Empty : param3.title;
      this.m_parameterValues[2].text = param3 == null ? string.Empty : param3.GetParameter(card.userCardData.level, 25);

      var materialList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData);
      var list = materialList.GetDataAll<UserMaterialData>();
      // Takes the first power-up material for this card id; if there is none, the quantity below
      // is 0.
      UserMaterialData material = list.FirstOrDefault<UserMaterialData>(item => item.card_id == card.userCardData.card_id && item.type == UserMaterialData.eType.PowerupMaterial);
      CardCompositeTablesMasterDataList cardCompos = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData) as CardCompositeTablesMasterDataList;
      CardCompositeTablesMasterData nextLevelTable = cardCompos.GetNextLevelTable(card.userCardData);
      int materialQuantity = material == null ? 0 : material.quantity;
      // With no next-level table the medal need is 0, so the material check alone then passes.
      int needMedal = nextLevelTable == null ? 0 : nextLevelTable.need_medal;
      var userData = UserData.GetData();
      // At the level cap, the cap level is looked up instead of one past it; canPowerUp is false
      // there anyway because of the level check.
      int nextLevelIndex = card.userCardData.level == card.userCardData.NowUpperLimitLevel ? card.userCardData.NowUpperLimitLevel : card.userCardData.level + 1;
      bool cardAbilityLevelIsEnoughGold = CardCompositeTablesMasterData.GetData(nextLevelIndex, (int)card.userCardData.rarity).pay_gold <= userData.gold;

      // All four conditions must hold: e.g. 3 materials against need_medal 5 fails even with
      // enough gold, and detail-only opens never show the effect.
      bool canPowerUp = materialQuantity >= needMedal && card.userCardData.NowUpperLimitLevel > card.userCardData.level && !isDetailOnly && cardAbilityLevelIsEnoughGold;
      this.m_PowerUpEffect.SetActive(canPowerUp);
      // The button label switches between two fixed strings on the same flag.
      this.m_DescriptionPowerUpButtonText.text = canPowerUp ? "強化" : "性能";
      // Moving the window to last sibling makes it draw over the other siblings.
      this.cachedTransform.SetAsLastSibling();
    }

    public void Close()
    {
      this.SetVisible(false);
    }

    /// <summary>
    /// Closing before invoking means a listener that calls Open again leaves the window visible.
    /// </summary>
    public void OnClickSelect()
    {
      this.Close();
      this.onClickSelect.Invoke(this.m_cacheCardView);
    }

    public void OnClickDetail()
    {
      this.Close();
      this.onClickDetail.Invoke(this.m_cacheCardView);
    }

    /// <summary>
    /// Writes to a child named "Text" under the select button; any missing piece ends the call
    /// silently.
    /// </summary>
    public void SetSelectButtonText(string buttonTextStr)
    {
      if (this.m_selectButton == null)
        return;
      Transform textTransform = this.m_selectButton.transform.Find("Text");
      if (textTransform == null)
        return;
      Text component = textTransform.GetComponent<Text>();
      if (component == null)
        return;
      component.text = buttonTextStr;
    }

    /// <summary>
    /// Carries the list's card view that the window was opened for.
    /// </summary>
    public class CardClickEvent : UnityEngine.Events.UnityEvent<CardView>
    {
    }

    [System.Serializable]
    public class Layout
    {
      public RectTransform bgAnchor;
      public RectTransform infoAnchor;
    }
  }
}
