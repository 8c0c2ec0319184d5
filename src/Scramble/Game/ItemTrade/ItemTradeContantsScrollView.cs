/*
 * Scroll panel that hosts either trade rows or banners, with an optional header image, a scrollbar
 * and a possession-point display. Setup sets the bar's visibility and size, loads the header and
 * point sprites, and then adapts the layout to one of three scroll types. The other methods move
 * the contents to a fixed offset, toggle scrolling or update the point count. The containers
 * instantiate this panel and read height and contantsParent to size the bar and parent their rows.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;

namespace Scramble.Game.ItemTrade
{
    public class ItemTradeContantsScrollView : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_contantsParent;

        [SerializeField]
        private Scrollbar m_scrollBar;

        [SerializeField]
        private RectTransform m_rect;

        [SerializeField]
        private RectTransform m_scrollRect;

        [SerializeField]
        private Image m_headerImage;

        [SerializeField]
        private VerticalLayoutGroup m_layout;

        /// <summary>
        /// Used only for the Banner type: x and y become the top and bottom padding, and z becomes
        /// the spacing.
        /// </summary>
        [SerializeField]
        private Vector3 m_headerHideLayoutValue;

        /// <summary>
        /// Used only for BannerInContants: x shifts the scroll area vertically, y extends the
        /// scrollbar's height, and z shifts the scrollbar vertically.
        /// </summary>
        [SerializeField]
        private Vector3 m_bannerInContantValue;

        [SerializeField]
        private Image m_tradePointImage;

        [SerializeField]
        private Text m_tradePossessionPointNum;

        [SerializeField]
        private GameObject m_tradeDetail;

        private eScrollType m_type;

        public GameObject contantsParent { get { return m_contantsParent; } }

        /// <summary>
        /// Sum of the parent's height and this rect's own sizeDelta, which is measured relative to
        /// the parent when the rect's anchors stretch.
        /// </summary>
        public float height { get { return transform.parent.GetComponent<RectTransform>().sizeDelta.y + m_rect.sizeDelta.y; } }

        public void Setup(bool isShowScrollBar, float barHeight, string headerPath, eScrollType scrollType, string pointImagePath, int tradePossessionPoint)
        {
            m_scrollBar.gameObject.SetActive(isShowScrollBar);
            // barHeight is the visible-to-total height ratio computed by the caller and is used
            // directly as the Scrollbar handle size.
            m_scrollBar.size = barHeight; 
            m_tradePossessionPointNum.text = tradePossessionPoint.ToString();

            // The tab container passes a null header path for the Banner type, which then hides
            // the header anyway.
            var sprite = AssetManager.Instance.GetAsset("singleassets/" + headerPath, typeof(Sprite)) as Sprite;
            m_headerImage.sprite = sprite;

            sprite = AssetManager.Instance.GetAsset("spritepackingassets/" + pointImagePath, typeof(Sprite)) as Sprite;
            m_tradePointImage.sprite = sprite;

            switch (scrollType)
            {
                // Banner lists hide the header and trade details and apply fixed padding and
                // spacing. With childControlHeight off, the banners keep their own heights.
                case eScrollType.Banner:

                    m_headerImage.gameObject.SetActive(false);
                    var layoutPadding = m_layout.padding;
                    m_layout.padding = new RectOffset(layoutPadding.left, layoutPadding.right, (int)m_headerHideLayoutValue.x, (int)m_headerHideLayoutValue.y);
                    m_layout.spacing = m_headerHideLayoutValue.z;
                    m_layout.childControlHeight = false;
                    m_tradeDetail.SetActive(false);
                    break;
                case eScrollType.DirectContants:
                    // Direct lists only hide the header.
                    m_headerImage.gameObject.SetActive(false);
                    break;
                // The scroll area shrinks by the header's height. These adjustments add to the
                // current sizes and positions, so each Setup call with this type applies them
                // again on top of the previous result.
                case eScrollType.BannerInContants:
                    var rect = m_scrollRect.sizeDelta;
                    m_scrollRect.sizeDelta = new Vector2(rect.x, rect.y - m_headerImage.GetComponent<RectTransform>().sizeDelta.y);
                    var pos = m_scrollRect.transform.localPosition;
                    m_scrollRect.transform.localPosition = new Vector3(pos.x, pos.y + m_bannerInContantValue.x, pos.z);
                    var scrollBarRect = m_scrollBar.GetComponent<RectTransform>();
                    scrollBarRect.sizeDelta = new Vector2(scrollBarRect.sizeDelta.x, scrollBarRect.sizeDelta.y + m_bannerInContantValue.y);
                    pos = m_scrollBar.transform.localPosition;
                    m_scrollBar.transform.localPosition = new Vector3(pos.x, pos.y + m_bannerInContantValue.z, pos.z);
                    break;
            }
        }

        public void MoveTopScroll()
        {
            // Moves the contents parent down by the content height minus the viewport height, e.g.
            // content 1200 high in an 800-high area moves down by 400.
            RectTransform parent = m_contantsParent.GetComponent<RectTransform>();
            float scrollArea = parent.sizeDelta.y - m_scrollRect.sizeDelta.y;

            parent.localPosition = new Vector3(parent.localPosition.x, parent.localPosition.y - scrollArea, parent.localPosition.z);
        }

        public void ScrollEnaible(bool active)
        {
            // Disabling the ScrollRect component stops drag scrolling while the contents stay
            // visible.
            var scrollRect = m_scrollRect.GetComponent<ScrollRect>();
            scrollRect.enabled = active;
        }

        public void UpdateProssessionPoint(int point)
        {
            m_tradePossessionPointNum.text = point.ToString();
        }
    }
}
