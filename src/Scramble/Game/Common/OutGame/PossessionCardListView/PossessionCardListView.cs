/*
 * Hosts the player's card list. Init instantiates a PossessionPlate and makes its rect the content
 * of the custom scroll view. It fills the plate with the given cards or, by default, with every
 * owned card outside the active deck, and sends the detail button of the plate's card select
 * window to a status popup. The plate and the popup arrive through the OnInstance callbacks, and
 * UpdateCard refills the existing plate later.
 */
using System;
using System.Linq;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.UI;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.Common.OutGame.PossessionCardListView
{
  public class PossessionCardListView : MonoBehaviour
  {
    [SerializeField]
    private InstanceObject m_instancePossessionPlate;
    [SerializeField]
    private CustomScrollRect m_scrollView;
    private ShareParts_ServantDetailStatusInstance m_detailStatus;
    private GameObject m_cachedGameObject;
    private Transform m_cachedTransform;

    public PossessionPlate possessionPlate { get; private set; }

    public ShareParts_ServantDetailStatusInstance detailStatus
    {
      get
      {
        return this.m_detailStatus;
      }
    }

    public CardSelectWindow.CardClickEvent onClickSelect
    {
      get
      {
        return this.possessionPlate.cardSelectWindow.onClickSelect;
      }
    }

    private CardSelectWindow.CardClickEvent onClickDetail
    {
      get
      {
        return this.possessionPlate.cardSelectWindow.onClickDetail;
      }
    }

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

    private void Awake()
    {
      this.m_cachedGameObject = this.gameObject;
      this.m_cachedTransform = this.transform;
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
      // Unity's bool test skips this when the popup was never created or is already destroyed.
      if (!this.m_detailStatus)
        return;
      UnityEngine.Object.DestroyImmediate(this.m_detailStatus.gameObject);
    }

    public void OnInstancePossessionPlate(GameObject go)
    {
      this.possessionPlate = go.GetComponent<PossessionPlate>();
      this.m_scrollView.content = this.possessionPlate.cachedRectTransform;
    }

    public void OnInstanceStatusPopup(GameObject go)
    {
      this.m_detailStatus = go.GetComponent<ShareParts_ServantDetailStatusInstance>();
      // The popup stays hidden until OnClickDetail opens it.
      this.m_detailStatus.gameObject.SetActive(false);
    }

    public void OnClickDetail(CardView cardView)
    {
      this.m_detailStatus.OpenCardDetail(cardView.userCardData, (System.Action) null, (System.Action<UserCardData>) null, true, (System.Action) null);
    }

    private UserCardData[] GetPossessionCards()
    {
      // Example: owned cards A, B, C, D and deck B, D return A, C; matching uses Contains on the
      // deck array.
      UserMyDeckList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
      int activeDeckId = list.GetActiveDeckId();
      UserCardData[] deckCards = list.GetDeck(activeDeckId).GetCardList();
      UserCardData[] userCardAll = list.GetUserCardAll();
      return userCardAll.Where<UserCardData>(item => !deckCards.Contains<UserCardData>(item)).ToArray<UserCardData>();
    }

    public void Init(UserCardData[] viewCards = null, bool useCacheCard = true)
    {
      // Init needs possessionPlate to be set through OnInstancePossessionPlate by the time
      // Instantiate returns.
      this.m_instancePossessionPlate.Instantiate();
      UserCardData[] possessionCards = viewCards == null ? this.GetPossessionCards() : viewCards;
      this.possessionPlate.Init(this.GetComponent<RectTransform>(), possessionCards, useCacheCard, true);
      // A listener is added each time Init runs.
      this.onClickDetail.AddListener(new UnityAction<CardView>(this.OnClickDetail));
    }

    public void UpdateCard(UserCardData[] viewCards = null)
    {
      UserCardData[] possessionCards = viewCards == null ? this.GetPossessionCards() : viewCards;
      // Reuses the existing plate and listener, passing 0 as Setup's second argument.
      this.possessionPlate.Setup(possessionCards, 0);
    }
  }
}
