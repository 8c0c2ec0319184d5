/*
 * Drives the servant card screen by wiring a deck view, a scrolling list of owned cards, a list of
 * unowned cards and an assign plate into one flow. OnInstanceCardView and
 * OnInstancePossessionCardList hand in the deck and owned-list components, and both must have run
 * before the Init coroutine registers listeners, builds the ServantModel and waits for both loop
 * scrolls to initialize. Choosing Select on an owned card hides the list and opens the assign
 * plate. Clicking a card there raises onAssign, and closing the plate restores the list and
 * refreshes it through UpdateCard, which reapplies the current sort and ether count.
 */
using DG.Tweening;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.OutGame.DeckView;
using Scramble.Game.Common.OutGame.PossessionCardListView;
using Scramble.Game.Common.UI;
using Scramble.Game.Master;
using Scramble.Game.Servant.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scramble.Game.Servant.UI
{
	public class UIServant : MonoBehaviour
	{
		[SerializeField] private NotPossessionPlate m_notPossessionPlate;
		[SerializeField] private CanvasGroup m_scrollViewGroup;
		[SerializeField] private CustomScrollRect m_scrollRect;
		[SerializeField] private AssignPlate m_assignPlate;
		[SerializeField] private SortButton m_sortButton;
		[SerializeField] private DisplaySwitchButton m_displaySwitchButton;
		[SerializeField] private GaugeSwitchButton m_gaugeSwitchButton;
		[SerializeField] private Button m_bulkEtherExchangeButton;
		[SerializeField] private Text m_NumEtherText;
		[SerializeField] private Button m_backButton;

		[SerializeField]
		private ExchangeCountUpEffect m_etherCountUpEffect;

		private PossessionPlate m_possessionPlate;
		private ServantModel m_model;

		[SerializeField]
		private float m_closeSelectWindowMovement = 32f;

		public AssignEvent onAssign { get; private set; }
		public DeckPlate.ClickButtonEvent onClickDeckCard = new DeckPlate.ClickButtonEvent();
		public UnityEvent onClickBulkEtherExchange = new UnityEvent();

		/// <summary>
		/// Last ether amount shown, kept so StartEtherCountUp can animate from it to the new value.
		/// </summary>
		private int m_etherNum = 0;

		private DeckView m_deckView;
		public DeckView deckView
		{
			get { return m_deckView; }
		}
		private GameObject m_cachedGameObject;
		private Transform m_cachedTransform;

		/// <summary>
		/// Awake already fills the cache, so the null check only matters if this is read before
		/// Awake runs.
		/// </summary>
		public GameObject cachedGameObject
		{
			get
			{
				if (m_cachedGameObject == null)
				{
					m_cachedGameObject = gameObject;
				}
				return m_cachedGameObject;
			}
		}

		public Transform cachedTransform
		{
			get
			{
				if (m_cachedTransform == null)
				{
					m_cachedTransform = transform;
				}
				return m_cachedTransform;
			}
		}

		/// <summary>
		/// These forward to the deck view's events and throw if read before OnInstanceCardView has
		/// set m_deckView.
		/// </summary>
		public DeckView.ChangeDeckEvent onChangeDeck { get { return m_deckView.onChangeDeck; } }
		public DeckView.ChangeLordEvent onChangeLord { get { return m_deckView.onChangeLord; } }
		public UnityEvent onDeckCopy { get { return m_deckView.onDeckCopy; } }

		private void Awake()
		{
			m_cachedGameObject = gameObject;
			m_cachedTransform = transform;
			// Holds the unowned list's loop scroll back; Init later sets initializeStop to false
			// and then waits on isInitialized.
			m_notPossessionPlate.cachedLoopScroll.initializeStop = true;
			m_notPossessionPlate.cachedLoopScroll.enableIntervalInitializeMode = true;
			onAssign = new AssignEvent();
		}

		private void Start()
		{
		}

		/// <summary>
		/// Locks the current deck plate and makes its cards shake, gives the plate and the selected
		/// card to the assign plate, and hides the owned-card list.
		/// </summary>
		private void OnClickSelect(CardView card)
		{
			m_deckView.currentDeckPlate.SetLoadEnable(false);
			m_deckView.currentDeckPlate.SwitchCardShakeTween(true);
			m_assignPlate.Setup(m_deckView.currentDeckPlate, card);
			SetVisibleScrollView(false);
			m_displaySwitchButton.SetViewStatusIndex(-1);
		}

		/// <summary>
		/// The card clicked on the assign plate goes first as the card underneath, the assign
		/// plate's current card second, and the scroll content then returns to the top.
		/// </summary>
		private void OnAssign(CardView card)
		{
			var underCard = card;
			var upperCard = m_assignPlate.current;
			onAssign.Invoke(underCard, upperCard);
			m_scrollRect.content.anchoredPosition = Vector2.zero;
		}

		private void OnClickDetail(CardView card)
		{
			onClickDeckCard.Invoke(card);
			m_displaySwitchButton.SetViewStatusIndex(-1);
		}

		private void OnBulkEtherExchange()
		{
			onClickBulkEtherExchange.Invoke();
		}

		/// <summary>
		/// Only a drag in progress whose pointer has moved farther than m_closeSelectWindowMovement
		/// (32 by default) from the drag start passes both checks.
		/// </summary>
		private void OnScrollDrag(CustomScrollRect scrollRect, DragObject dragObject)
		{
			if (!m_scrollRect.dragging)
			{
				return;
			}
			if (m_closeSelectWindowMovement < Vector2.Distance(m_scrollRect.startPosition, Input.mousePosition))
			{
			}
		}

		public void OnInstanceCardView(GameObject go)
		{
			m_deckView = go.GetComponent<DeckView>();
		}

		/// <summary>
		/// Like the unowned list, this loop scroll is held back until Init releases it, and the
		/// select window's Select and Detail clicks are routed here.
		/// </summary>
		public void OnInstancePossessionCardList(GameObject go)
		{
			m_possessionPlate = go.GetComponent<PossessionPlate>();
			m_possessionPlate.cachedLoopScroll.initializeStop = true;
			m_possessionPlate.cachedLoopScroll.enableIntervalInitializeMode = true;
			m_possessionPlate.cardSelectWindow.onClickSelect.AddListener(OnClickSelect);
			m_possessionPlate.cardSelectWindow.onClickDetail.AddListener(OnClickDetail);
		}

		/// <summary>
		/// Clearing listeners first keeps repeated calls, from Init and from each assign-plate
		/// close, from stacking OnClickDetail handlers; it also undoes the lock and shake set by
		/// OnClickSelect.
		/// </summary>
		private void SetupDeckPlate()
		{
			DeckPlate deckPlate = m_deckView.currentDeckPlate;
			deckPlate.onClickCard.RemoveAllListeners();
			deckPlate.onClickCard.AddListener(OnClickDetail);
			deckPlate.SetLoadEnable(true);
			deckPlate.SwitchCardShakeTween(false);
		}

		/// <summary>
		/// The CanvasGroup hides the list and blocks input without deactivating it, so its objects
		/// and listeners stay in place.
		/// </summary>
		private void SetVisibleScrollView(bool value)
		{
			m_scrollViewGroup.alpha = value ? 1f : 0f;
			m_scrollViewGroup.blocksRaycasts = value;
			m_scrollViewGroup.interactable = value;
		}

		private void Sort(SortButton.eSortType type)
		{
			m_possessionPlate.cardSelectWindow.Close();
			// ID順で最初にソートして戻す
			m_possessionPlate.Sort((UserCardData item) =>
			{
				return item.card_id;
			});

			m_notPossessionPlate.Sort((CardMasterData item) =>
			{
				return item.id;
			});

			// A sort type not matched here leaves both lists in id order; Enhanceable reorders
			// only the owned list, using the model's sort key.
			switch (type)
			{
				case SortButton.eSortType.Level:
					m_possessionPlate.Sort((UserCardData item) =>
					{
						return item.level;
					});
					m_notPossessionPlate.Sort((CardMasterData item) =>
					{
						return item.GetMaxLevel();
					});
					break;
				case SortButton.eSortType.Rarity:
					m_possessionPlate.Sort((UserCardData item) =>
					{
						return (int)item.rarity;
					});
					m_notPossessionPlate.Sort((CardMasterData item) =>
					{
						return item.rarity;
					});
					break;
				// Only mana cost passes true as the second Sort argument, for both lists.
				case SortButton.eSortType.ManaCost:
					m_possessionPlate.Sort((UserCardData item) =>
					{
						return item.GetCardMaster().cost;
					}, true);
					m_notPossessionPlate.Sort((CardMasterData item) =>
					{
						return item.cost;
					}, true);
					break;
				case SortButton.eSortType.Enhanceable:
					m_possessionPlate.Sort((UserCardData item) =>
					{
						return m_model.GetSortData(type, item);
					});
					break;
			}
		}

		/// <summary>
		/// The yields spread setup over several frames. The onClose listener calls UpdateCard,
		/// which needs m_model, but it only runs after the model is created further down.
		/// </summary>
		public IEnumerator Init(UserMyDeckList deckList, bool enableBackButton)
		{
			m_etherNum = UserData.GetData().ether;
			m_backButton.gameObject.SetActive(enableBackButton);
			m_assignPlate.onClickCard.AddListener(OnAssign);
			SetupDeckPlate();
			yield return null;
			m_assignPlate.onClose.AddListener(() =>
			{
				SetVisibleScrollView(true);
				SetupDeckPlate();
				UpdateCard(m_model.deckList);
			});

			m_scrollRect.onEndDrag.AddListener((a, b) => { });
			m_scrollRect.onDrag.AddListener(OnScrollDrag);

			m_model = new ServantModel(deckList);
			yield return null;

			// Sprites cached from the owned list are reused by the unowned list's Init.
			var cacheSprites = m_possessionPlate.CreateCachedSprite();
			m_possessionPlate.cachedLoopScroll.initializeStop = false;
			m_notPossessionPlate.cachedLoopScroll.initializeStop = false;
			// Both loops wait frame by frame until each loop scroll reports isInitialized; if one
			// never does, Init never finishes.
			while (!m_possessionPlate.cachedLoopScroll.isInitialized)
			{
				yield return null;
			}
			while (!m_notPossessionPlate.cachedLoopScroll.isInitialized)
			{
				yield return null;
			}
			m_possessionPlate.Init(m_scrollRect.GetComponent<RectTransform>(), m_model.possesionCards, true ,false);
			yield return null;
			m_notPossessionPlate.Init(m_model.notPossessionCards, cacheSprites.cardSprites, OnClickDetail);
			m_notPossessionPlate.Setup(m_model.notPossessionCards);
			yield return null;
			// Collects all CardViews under this object, inactive ones included, apart from the
			// select window's own card, and hands them to the display and gauge switch buttons.
			var cardViews = GetComponentsInChildren<CardView>(true);
			List<CardView> showCards = new List<CardView>();
			showCards.AddRange(cardViews);
			if (showCards.Contains(m_possessionPlate.cardSelectWindow.card))
			{
				showCards.Remove(m_possessionPlate.cardSelectWindow.card);
			}
			cardViews = showCards.ToArray();
			yield return null;
			m_displaySwitchButton.Init(cardViews);
			m_gaugeSwitchButton.Init(cardViews);
			yield return null;
			m_sortButton.onClick.AddListener(Sort);
			yield return null;

			// The bulk exchange button may be left unassigned, in which case no listener is added.
			if (m_bulkEtherExchangeButton != null)
			{
				m_bulkEtherExchangeButton.onClick.AddListener(OnBulkEtherExchange);
			}
			yield return null;
			
			m_deckView.Init(deckList, true, false, true,false,true);
			yield return null;
			UpdateCard(deckList);
		}

		/// <summary>
		/// Needs Init to have completed, since UpdateCard uses m_model and m_possessionPlate.
		/// </summary>
		public void Setup(UserMyDeckList deckList)
		{
			m_deckView.Setup(deckList, true, false, true, false);
			UpdateCard(deckList);
		}

		public void UpdateCard(UserMyDeckList deckList)
		{
			m_model.Update(deckList);
			m_possessionPlate.Setup(m_model.possesionCards);
			// ソートして戻す
			Sort(m_sortButton.sortType);
			UpdateEtherCount();
		}

		/// <summary>
		/// Formats with the current culture's group separator, so 12345 shows as "× 12,345" where
		/// commas are used; resetting m_etherNum here means a following StartEtherCountUp plays
		/// nothing.
		/// </summary>
		public void UpdateEtherCount()
		{
			UserData user = UserData.GetData();
			m_etherNum = user.ether;
			m_NumEtherText.text = "× " + user.ether.ToString("#,0");
		}

		/// <summary>
		/// Plays only when ether grew since the last recorded amount, e.g. from 100 to 250; the
		/// stored value is updated either way, so the next call starts from the new amount.
		/// </summary>
		public void StartEtherCountUp()
		{
			UserData user = UserData.GetData();
			if (m_etherNum < user.ether)
			{
				m_etherCountUpEffect.EffectStart(m_etherNum, user.ether);
			}
			m_etherNum = user.ether;
		}

		/// <summary>
		/// Closes the select window, scrolls to the top and sets content height to owned-list
		/// height plus deck-view height, e.g. 800 + 400 gives 1200.
		/// </summary>
		private void ResetPosition()
		{
			m_possessionPlate.cardSelectWindow.Close();
			m_scrollRect.content.anchoredPosition = Vector2.zero;
			var sizeY = m_possessionPlate.cachedRectTransform.sizeDelta.y + m_deckView.cachedRectTransform.sizeDelta.y;
			m_scrollRect.content.sizeDelta = new Vector2(m_scrollRect.content.sizeDelta.x, sizeY);
		}

		/// <summary>
		/// 代入イベント用クラス
		/// </summary>
		public class AssignEvent : UnityEvent<CardView, CardView> { }

	}
}
