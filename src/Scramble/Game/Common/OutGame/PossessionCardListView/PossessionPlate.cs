/*
 * Shows the player's cards in a recycling grid and opens a card detail window when a cell is
 * clicked. Init activates the plate, optionally builds a sprite cache first, and starts
 * LoopScrollGroupInit, which waits for the LoopScrollGroup, hooks OnChangeItem and the cell click
 * handlers, then calls Setup. Setup stores the card array, sizes the content anchor for the row
 * count and resets the scroll, after which the group calls OnChangeItem to fill each visible cell
 * with its data index. Sprites are shared through CachedSprites, keyed by card id and then skin
 * id, so recycled cells reuse loaded images. Sort reorders the stored array and calls Setup again
 * at the current line.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Norberex.BaseSystem.AB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Common.OutGame.PossessionCardListView
{
	/// <summary>
	/// 所持カードのプレート
	/// 所持カードの画面遷移時に調整していた論理を毎度の事作り直すよりまとめておいた方がわかりやすいだろう
	/// </summary>
	public class PossessionPlate : MonoBehaviour
	{
		[SerializeField]
		Common.Card.CardView m_prefabCard;
		[SerializeField]
		RectTransform m_cardAnchor;
		[SerializeField]
		LoopScrollGroup m_loopScrollGroup;
		/// <summary>
		/// Extra height added below the last row when SetupScroll sizes the content anchor.
		/// </summary>
		[SerializeField]
		float m_margin = 40f;
		/// <summary>
		/// Chooses soul images instead of small card art, both when the cache is built and for
		/// clicked cells, and then also hides the detail window's frame image.
		/// </summary>
		[SerializeField]
		public bool m_useSoulImage;
		public LoopScrollGroup GetLoopScrollGroup()
		{
			return m_loopScrollGroup;
		}

		/// <summary>
		/// カード詳細画面への参照
		/// </summary>
		CardSelectWindow m_cardSelectWindow;
		public CardSelectWindow cardSelectWindow
		{
			get
			{
				return m_cardSelectWindow;
			}
		}

		/// <summary>
		/// Filled by CreateCachedSprite, or created empty by OnChangeItem on first use.
		/// </summary>
		CachedSprites m_cachedSprites;

		/// <summary>
		/// GameObjectへのキャッシュ
		/// </summary>
		GameObject m_cachedGameObject;
		/// <summary>
		/// Awake fills the field; the getter covers access from other code before Awake has run.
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

		RectTransform m_cachedRectTransform;
		public RectTransform cachedRectTransform
		{
			get
			{
				if (m_cachedRectTransform == null)
				{
					m_cachedRectTransform = GetComponent<RectTransform>();
				}
				return m_cachedRectTransform;
			}
		}

		LoopScrollGroup m_cachedLoopScroll;
		/// <summary>
		/// Looks up a LoopScrollGroup on this object itself, which is not necessarily the
		/// serialized m_loopScrollGroup.
		/// </summary>
		public LoopScrollGroup cachedLoopScroll
		{
			get
			{
				if (m_cachedLoopScroll == null)
				{
					m_cachedLoopScroll = GetComponent<LoopScrollGroup>();
				}
				return m_cachedLoopScroll;
			}
		}

		/// <summary>
		/// 所持カードデータ
		/// </summary>
		UserCardData[] m_userCardDatas;
		public UserCardData[] userCardDatas
		{
			get
			{
				return m_userCardDatas;
			}
		}

		void Awake()
		{
			m_cachedGameObject = gameObject;
			m_cachedRectTransform = GetComponent<RectTransform>();
		}

		void Start()
		{

		}

		/// <summary>
		/// Rows are the card count divided by the column count (maxCount.x), rounded up. With 10
		/// cards and 4 columns, 10/4 gives 2 full rows and the remainder of 2 adds one, so 3 rows;
		/// the height becomes 3 × (cell height + row spacing) + m_margin, and the width is kept.
		/// </summary>
		void SetupScroll(UserCardData[] cards)
		{
			float lineHeight = m_loopScrollGroup.cellSize.y + m_loopScrollGroup.spacing.y;
			int fullLines = cards.Length / (int)m_loopScrollGroup.maxCount.x;
			int totalLine = 0 < cards.Length % (int)m_loopScrollGroup.maxCount.x ? fullLines + 1 : fullLines;
			m_cardAnchor.sizeDelta = new Vector2(m_cardAnchor.sizeDelta.x, (lineHeight * totalLine) + m_margin);
		}

		/// <summary>
		/// Checks once per frame until the group reports it is initialized, since its children and
		/// scroll binding are used right after.
		/// </summary>
		IEnumerator LoopScrollGroupInit(RectTransform target, UserCardData[] cards, bool isDetailOnly)
		{
			bool isWait = true;

			while (isWait)
			{
				if (m_loopScrollGroup.isInitialized)
				{
					break;
				}
				yield return null;
			}

			m_loopScrollGroup.scrollRect = target;
			m_loopScrollGroup.onChangeItem.AddListener(OnChangeItem);

			// Each child is a recycled cell, and the handler captures its CardView, so a click
			// opens whatever card that cell shows at that moment. m_cardSelectWindow must have
			// been set through OnInstanceCardSelectWindow before any click.
			foreach (var child in m_loopScrollGroup.childs)
			{
				Button cardButton = child.GetComponent<Button>();
				var card = child.GetComponent<Card.CardView>();

				cardButton.onClick.AddListener(() =>
				{
					m_cardSelectWindow.Open(card, true, isDetailOnly, this);

					// ソウルカードの場合はハートがないので非表示にする
					if (m_useSoulImage)
					{
						m_cardSelectWindow.card.card.frameImage.enabled = false;
					}

					// NEWフラグを消す
					UserCardData.RemoveNewAddingUserCardId(card.cardMasterData.id);
					// Applies the soul flag to the cell and redraws it, so the cleared NEW flag
					// shows at once.
					card.useSoulImage = m_useSoulImage;
					card.UpdateParts();
				});
			}

			// Setup runs only after the handlers are in place, so the first OnChangeItem calls
			// reach a fully wired grid.
			Setup(cards);
		}

		/// <summary>
		/// OpenCardSelectWindowで呼ばれる
		/// PrefabInstance
		/// </summary>
		/// <param name="go"></param>
		public void OnInstanceCardSelectWindow(GameObject go)
		{
			m_cardSelectWindow = go.GetComponent<CardSelectWindow>();
		}

		public void OnClickBack()
		{
			m_cardSelectWindow.Close();
		}

		/// <summary>
		/// Cells whose index is past the data are hidden, not destroyed, so a short list leaves
		/// spare cells inactive; the activeSelf comparison avoids needless SetActive calls. Returns
		/// at once if Setup has not stored any data yet.
		/// </summary>
		void OnChangeItem(int index, RectTransform rectTransform)
		{
			if (m_userCardDatas == null)
			{
				return;
			}

			var go = rectTransform.gameObject;

			if (go.activeSelf != index < m_userCardDatas.Length)
			{
				go.SetActive(index < m_userCardDatas.Length);
			}

			if (m_userCardDatas.Length <= index)
			{
				return;
			}

			var card = rectTransform.GetComponent<Card.CardView>();
			var data = m_userCardDatas[index];

			if (m_cachedSprites == null)
			{
				m_cachedSprites = new CachedSprites();
			}

			// On a cache hit the stored sprite is passed in; on a miss the card loads its own
			// image, and that sprite is then stored for the same card and skin.
			if (m_cachedSprites.ContaineAll(data))
			{
				Sprite sprite = m_cachedSprites.Get(data);
				card.Setup(data, sprite, false);
			}
			else
			{
				card.Setup(data, null, false);
				m_cachedSprites.Add(data, card.card.image.sprite);
			}
		}

		/// <summary>
		/// Loads one sprite for each card in the master list, owned or not, using the skin of the
		/// player's copy or skin 0 when the card is not owned, and replaces any existing cache.
		/// </summary>
		public CachedSprites CreateCachedSprite()
		{
			Dictionary<int, Dictionary<int, Sprite>> cardSprites = new Dictionary<int, Dictionary<int, Sprite>>();

			var cardMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData).GetDataAll<CardMasterData>();

			foreach (var card in cardMasterData)
			{
				var userCardMasterData = UserCardData.GetWithCardId(card.id);
				var currentSkinId = userCardMasterData != null ? userCardMasterData.skin_id : 0;

				SkinMasterData skinMasterData = SkinMasterData.GetMaster(currentSkinId);

				// A card id seen before only gets a new entry for a skin it lacks, so a repeated
				// id never calls Dictionary.Add with a key that already exists.
				if (cardSprites.ContainsKey(card.id))
				{
					if (!cardSprites[card.id].ContainsKey(currentSkinId))
					{
						string cardPath = m_useSoulImage ? Card.Parts.CardImage.GetImagePath(Card.Parts.CardImage.eImageType.Soul, card, null) : Card.Parts.CardImage.GetImagePath(Card.Parts.CardImage.eImageType.SmaleCard, card, skinMasterData);
						Sprite sprite = AssetManager.Instance.GetAsset(cardPath, typeof(Sprite)) as Sprite;
						cardSprites[card.id].Add(currentSkinId, sprite);
					}
				}
				else
				{
					string cardPath = m_useSoulImage ? Card.Parts.CardImage.GetImagePath(Card.Parts.CardImage.eImageType.Soul, card, null) : Card.Parts.CardImage.GetImagePath(Card.Parts.CardImage.eImageType.SmaleCard, card, skinMasterData);
					Sprite sprite = AssetManager.Instance.GetAsset(cardPath, typeof(Sprite)) as Sprite;
					Dictionary<int, Sprite> dic = new Dictionary<int, Sprite>();

					dic.Add(currentSkinId, sprite);
					cardSprites.Add(card.id, dic);
				}

			}

			m_cachedSprites = new CachedSprites(cardSprites);
			return m_cachedSprites;
		}

		public void Init(RectTransform target, UserCardData[] cards, bool cachedSprite = false, bool isDetailOnly = true)
		{
			cachedGameObject.SetActive(true);
			if (cachedSprite)
			{
				CreateCachedSprite();
			}
			// The grid is not filled during this call; the coroutine finishes setup on a later
			// frame once the scroll group is ready.
			StartCoroutine(LoopScrollGroupInit(target, cards, isDetailOnly));
		}

		/// <summary>
		/// 振り分けしなおす場合　スクロール先は先頭に戻る
		/// </summary>
		/// <param name="cards"></param>
		public void Setup(UserCardData[] cards, int lineIndex = 0)
		{
			// lineIndex goes to ResetObject as the line to show; Sort passes the current line to
			// keep the scroll position.
			m_userCardDatas = cards;
			SetupScroll(cards);
			m_loopScrollGroup.ResetObject(lineIndex);
		}

		/// <summary>
		/// LINQ's sort is stable, so equal keys keep their previous order; the sorted copy replaces
		/// m_userCardDatas.
		/// </summary>
		public void Sort<T>(Func<UserCardData, T> func, bool orderBy = true)
		{
			if (orderBy)
			{
				Setup(m_userCardDatas.OrderBy(func).ToArray(), m_loopScrollGroup.currentLine);
			}
			else
			{
				Setup(m_userCardDatas.OrderByDescending(func).ToArray(), m_loopScrollGroup.currentLine);
			}
		}

		/// <summary>
		/// Two-level map from card_id to skin_id to sprite. An entry may hold a null sprite, and it
		/// still counts as present.
		/// </summary>
		public class CachedSprites
		{
			public Dictionary<int, Dictionary<int, Sprite>> cardSprites { get; private set; }
			public CachedSprites()
			{
				cardSprites = new Dictionary<int, Dictionary<int, Sprite>>();
			}
			public CachedSprites(Dictionary<int, Dictionary<int, Sprite>> _cardSprite)
			{
				cardSprites = _cardSprite;
			}

			public void Add(UserCardData data, Sprite sprite)
			{
				// A card and skin pair already present is left as it is; without this check
				// Dictionary.Add would throw.
				if (ContaineUniqueSprite(data))
				{
					return;
				}
				if (cardSprites.ContainsKey(data.card_id))
				{
					cardSprites[data.card_id].Add(data.skin_id, sprite);
				}
				else
				{
					Dictionary<int, Sprite> dic = new Dictionary<int, Sprite>();
					dic.Add(data.skin_id, sprite);
					cardSprites.Add(data.card_id, dic);
				}
			}

			//各ユニークのスプライトを取得
			public Sprite Get(UserCardData data)
			{
				// Returns null for a missing pair instead of throwing a KeyNotFoundException.
				if (!ContaineAll(data))
				{
					return null;
				}
				return cardSprites[data.card_id][data.skin_id];
			}

			//ユニークのスプライトが含まれているか
			public bool ContaineAll(UserCardData data)
			{
				return ContaineUniqueSprite(data);
			}

			// ユニークスプライトが含まれているか
			public bool ContaineUniqueSprite(UserCardData data)
			{
				if (cardSprites.ContainsKey(data.card_id))
				{
					return cardSprites[data.card_id].ContainsKey(data.skin_id);
				}
				return false;
			}
		}
	}
}
