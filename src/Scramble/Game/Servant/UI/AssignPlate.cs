/*
 * Runs a popup that reassigns a card by letting the user drag it or tap onto a card in a deck
 * view. Setup moves the deck view under this plate, lifts the chosen card into the drag object and
 * routes the deck plate's card clicks here. A click or drop fires onClickCard and then Close,
 * which puts the deck view and card back under their earlier parents and fires onClose.
 * OnInsntanceDeckView must run before Setup or Close, because both use the deck view it stores.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Scramble.Lib.UGUI;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.OutGame.DeckView;

namespace Scramble.Game.Servant.UI
{
	/// <summary>
	/// 担当更新のポップアップ.
	/// </summary>
	public class AssignPlate : MonoBehaviour
	{
		// inspector

		[SerializeField]
		private RectTransform m_deckAnchor;

		/// <summary>
		/// Parent that the deck view goes back under in Close; m_deckAnchor is where it sits while
		/// the plate is open.
		/// </summary>
		[SerializeField]
		private RectTransform m_deckfromAnchor;

		[SerializeField]
		private UGUIDragGameObject m_dragObject;

		[SerializeField]
		private CanvasGroup m_canvasGroup;

		// local

		private Transform	m_cachedCardFromParent;

		/// <summary>
		/// Set only by OnInsntanceDeckView; Setup and Close both dereference it.
		/// </summary>
		private DeckView	m_deckView;

		/// <summary>
		/// Card lifted out of its list by Setup; Close hands it back to m_cachedCardFromParent.
		/// </summary>
		private CardView	m_currentCard;

		private GameObject m_cachedGameObject;

		private Transform m_cachedTransform;
		#region event

		/// <summary>
		/// Created in Awake, so listeners can only be added once Awake has run.
		/// </summary>
		public DeckPlate.ClickButtonEvent onClickCard { get; private set; }

		public UnityEvent onClose { get; private set; }
		#endregion

		#region プロパティ

		/// <summary>
		/// 現在表示しているカード.
		/// </summary>
		public CardView current { get { return m_currentCard; } }

		public GameObject cachedGameObject {
			get {
				// Fills the cache lazily, so a caller that reads it before Awake still gets the
				// object.
				if (m_cachedGameObject == null) {
					m_cachedGameObject = gameObject; 
				}
				return m_cachedGameObject;
			}
		}

		public Transform cachedTransform {
			get {
				if (m_cachedTransform == null) {
					m_cachedTransform = transform;
				}

				return m_cachedTransform;
			}
		}
		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			m_cachedGameObject = gameObject;
			m_cachedTransform = transform;
			// Both events are created here with no listeners; owners subscribe to them after the
			// plate is instantiated.
			onClickCard = new DeckPlate.ClickButtonEvent();
			onClose = new UnityEvent();

			// 親のキャンバスに与える
			var parentCanvas = FindObjectOfType<Canvas>();

			// ドラッグ終了時のコールバック設定
			m_dragObject.SetCallbackDragEnd(this.OnDragEnd);
		}

		private void Start() {
		}

		/// <summary>
		/// DeckViewがインスタンス化してきたら呼ばれる
		/// </summary>
		public void OnInsntanceDeckView(GameObject go) {
			m_deckView = go.GetComponent<DeckView>();
		}

		/// <summary>
		/// ドラッグが終了したら呼ばれる
		/// </summary>
		/// <param name="pos"></param>
		private void OnDragEnd(Vector2 pos)
		{
			// Snaps the drag object back to its anchor, so the lifted card never stays where it
			// was dropped.
			m_dragObject.transform.localPosition = Vector2.zero;

			// レイキャストを起動して、当たったカードに当てる
			var evt = new PointerEventData(EventSystem.current);
			// Raycasts at the mouse position rather than the drag position; every UI graphic under
			// the pointer is collected.
			evt.position = Input.mousePosition;
			var results = new System.Collections.Generic.List<RaycastResult>();
			EventSystem.current.RaycastAll(evt, results);
			// Only the first result that carries a CardView is used; a drop over empty space or
			// non-card UI does nothing and leaves the plate open.
			for (var i = 0; i < results.Count; ++i) {
				var card = results[i].gameObject.GetComponent<CardView>();
				if (card == null) {
					continue;
				}

				OnClickCard(card);
				break;
			}
		}

		/// <summary>
		/// カードが押されたら呼ばれる
		/// </summary>
		/// <param name="card"></param>
		public void OnClickCard(CardView card)
		{
			// Listeners get the card before Close runs, so they see the plate still open, with
			// m_currentCard set.
			onClickCard.Invoke(card);

			// 閉じる
			Close();
		}

		/// <summary>
		/// 開く
		/// </summary>
		/// <param name="deck"></param>
		/// <param name="card"></param>
		public void Setup(
			DeckPlate		deck,
			CardView		card
		)
		{
			m_currentCard = card;
			// Remembers the card's original parent so Close can return it to the scroll list.
			m_cachedCardFromParent = card.cachedRectTransform.parent;

			// デッキの親を変更
			m_deckView.cachedRectTransform.SetParent(m_deckAnchor, worldPositionStays: false);
			// Blocks input on the deck view while it is borrowed by this plate; Close turns it
			// back on.
			m_deckView.input = false;

			// スクロールビューから取り出す
			card.cachedRectTransform.SetParent(m_dragObject.transform, worldPositionStays: false);
			// Centres the card inside the drag object so a drag starts from the anchor.
			card.cachedRectTransform.anchoredPosition = Vector2.zero;

			// カードのインタラクションを無効にする
			m_canvasGroup.alpha = 1f;
			m_canvasGroup.blocksRaycasts = true;
			m_canvasGroup.interactable = true;

			var button = card.GetComponent<Button>();
			// Disables the lifted card's own button so tapping it does not start the open flow
			// again.
			button.interactable = false;

			// 担当変更用のプレートのコールバックを変更する
			deck.onClickCard.RemoveAllListeners();
			deck.onClickCard.AddListener(OnClickCard);
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close()
		{
			m_canvasGroup.alpha = 0f;
			m_canvasGroup.blocksRaycasts = false;
			m_canvasGroup.interactable = false;

			// Undoes Setup in reverse: deck view back under m_deckfromAnchor, with input restored.
			m_deckView.cachedRectTransform.SetParent(m_deckfromAnchor, worldPositionStays: false);
			m_deckView.input = true;

			m_currentCard.cachedRectTransform.SetParent(m_cachedCardFromParent, worldPositionStays: false);

			// 操作を有効にする
			var button = m_currentCard.GetComponent<Button>();
			button.interactable = true;

			m_dragObject.transform.localPosition = Vector2.zero;

			// Raised last, once the deck view and card are back in place.
			onClose.Invoke();
		}
	}
}
