/*
 * Shows a scrolling grid of cards from master data, using a recycled set of cells. Init takes the
 * card array, a sprite cache shared with the caller and a click handler. It hooks OnChangeItem to
 * the scroll group and binds each pooled cell's button. Setup swaps the array, resizes the content
 * to fit and resets the scroll to a given line, while Sort reorders the current array and calls
 * Setup at the current line. As cells scroll, OnChangeItem maps each cell to an array index and
 * fills it, reusing cached sprites. Init must run first, because OnChangeItem reads the sprite
 * cache.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Game.Common.OutGame.PossessionCardListView;

namespace Scramble.Game.Servant.UI
{
    public class NotPossessionPlate : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_cardAnchor;

        [SerializeField]
        private LoopScrollGroup m_loopScrollGroup;

        [SerializeField]
        private float m_margin = 40f;

        [SerializeField]
        private ShareParts_ServantDetailStatusInstance m_servantDetailStatus;

        /// <summary>
        /// The outer key is the card master id, and the inner key is always 0 here. The dictionary
        /// is the one passed to Init, so sprites added here are visible to its owner.
        /// </summary>
        public Dictionary<int, Dictionary<int, Sprite>> cachedSprites { get; private set; }

        //並び直した時などはこの配列の方の順番を変更して渡す
        private CardMasterData[] m_notPossessionCardDatas;
        public CardMasterData[] notPossessionCardDatas
        {
            get { return m_notPossessionCardDatas; }
        }

        private GameObject m_cachedGameObject = null;
        public GameObject cachedGameObject
        {
            get { if (m_cachedGameObject == null) m_cachedGameObject = gameObject; return m_cachedGameObject; }
        }

        private RectTransform m_cachedRectTransform = null;
        public RectTransform cachedRectTransform
        {
            get
            {
                if (m_cachedRectTransform == null)
                {
                    m_cachedRectTransform = gameObject.GetComponent<RectTransform>();
                }
                return m_cachedRectTransform;
            }
        }

        private LoopScrollGroup m_cachedLoopScroll = null;
        public LoopScrollGroup cachedLoopScroll
        {
            get
            {
                if (m_cachedLoopScroll == null)
                {
                    // Looks up the scroll group on this object, which is separate from the
                    // serialized m_loopScrollGroup.
                    m_cachedLoopScroll = gameObject.GetComponent<LoopScrollGroup>();
                }
                return m_cachedLoopScroll;
            }
        }
        private void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedRectTransform = gameObject.GetComponent<RectTransform>();
        }

        private void SetupScroll(CardMasterData[] cards)
        {
            //ラインを超えたらcontentのheightをここで変更してスクロールする
            float cellHeight = m_loopScrollGroup.cellSize.y + m_loopScrollGroup.spacing.y; //1ラインのheight
            // Lines are the card count divided by the columns in maxCount.x, rounded up. For
            // example, 12 cards at 5 per line give quotient 2 and remainder 2, so 3 lines, and a
            // height of 3 × (cell height + vertical spacing) + margin. With zero cards only the
            // margin remains.
            var quotient = cards.Length / (int)m_loopScrollGroup.maxCount.x; //商
            var drawLineCount = (0 < cards.Length % (int)m_loopScrollGroup.maxCount.x) ? quotient + 1 : quotient; //描画するライン数
            m_cardAnchor.sizeDelta = new Vector2(m_cardAnchor.sizeDelta.x, cellHeight * drawLineCount + m_margin);
        }

        private void OnChangeItem(int index, RectTransform rectTransform)
        {
            // Cells past the end of the array are hidden, which covers a partly filled last line.
            if (index >= m_notPossessionCardDatas.Length)
            {
                rectTransform.gameObject.SetActive(false);
                return;
            }

            rectTransform.gameObject.SetActive(true);
            var cardView = rectTransform.GetComponent<CardView>();
            var masterData = m_notPossessionCardDatas[index];
            // A cached sprite under key 0 is passed to Setup. Otherwise Setup loads the card
            // normally and the sprite it produces is stored for later cells.
            if (cachedSprites.ContainsKey(masterData.id))
            {
                if (cachedSprites[masterData.id].ContainsKey(0))
                {
                    cardView.Setup(masterData, cachedSprites[masterData.id][0]);
                }
                else
                {
                    cardView.Setup(masterData);
                    cachedSprites[masterData.id].Add(0, cardView.card.image.sprite);
                }
            }
            else
            {
                cardView.Setup(masterData);
                var spritesDic = new Dictionary<int, Sprite>();
                spritesDic.Add(0, cardView.card.image.sprite);
                cachedSprites.Add(masterData.id, spritesDic);
            }
        }

        public void Init(CardMasterData[] cards, Dictionary<int, Dictionary<int, Sprite>> sprites, System.Action<CardView> onClickCard)
        {
            cachedSprites = sprites;
            m_notPossessionCardDatas = cards;

            //イベント登録
            m_loopScrollGroup.onChangeItem.AddListener(OnChangeItem);

            //onChangeItemでカードの更新はされるので、イベント登録はここだけ
            foreach (var rt in m_loopScrollGroup.childs)
            {
                var button = rt.GetComponent<Button>();
                var card = rt.GetComponent<CardView>();
                // Buttons are bound once per pooled cell. The closure captures the cell's
                // CardView, whose contents change with scrolling, so a click reports whatever card
                // the cell shows at that moment.
                button.onClick.AddListener(() =>
                {
                    onClickCard(card);
                });
            }
        }

        public void Setup(CardMasterData[] cards, int lineIndex = 0)
        {
            m_notPossessionCardDatas = cards;

            SetupScroll(cards);
            // Rebuilds the visible cells starting at lineIndex, which is 0 unless given.
            m_loopScrollGroup.ResetObject(lineIndex);
        }

        /// <summary>
        /// 並び替えをして再設定
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <param name="orderBy"></param>
        public void Sort<T>(System.Func<CardMasterData, T> func, bool orderBy = true)
        {
            // true sorts ascending by the key and false sorts descending; the current line is kept
            // so the view does not jump back to the top.
            if (orderBy)
            {
                Setup(m_notPossessionCardDatas.OrderBy(func).ToArray(), m_loopScrollGroup.currentLine);
            }
            else
            {
                Setup(m_notPossessionCardDatas.OrderByDescending(func).ToArray(), m_loopScrollGroup.currentLine);
            }
        }

    }
}
