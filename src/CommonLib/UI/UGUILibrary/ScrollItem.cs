/*
 * Represents one entry of a DynamicScrollView: it holds the size used for stacking, an offset, a
 * label and a link back to the owning view. SetSize changes only the scrolling dimension and
 * redraws the label. OnRemoveMe asks the owner to remove and destroy this item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollItem : MonoBehaviour
    {
        /// <summary>
        /// The layout reads this value rather than the RectTransform for the scroll axis, so it
        /// must match the size given through SetSize.
        /// </summary>
        public Vector2 itemSize;
        public Text indexText;
        public Vector2 itemOffset = Vector2.zero;

        public DynamicScrollView dynamicScrollView;

        public bool isOnEnableInit = true;
        public RectTransform _rectTransform;
        public RectTransform rectTransform
        {
            get
            {
                if (_rectTransform == null)
                {   // 尚未取得過, 立即去取得元件
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        void OnEnable()
        {
            if (isOnEnableInit)
            {
                Initialize();
            }
        }

        public virtual void Initialize()
        {
            UpdateView();
        }

        /// <summary>
        /// Only one component of itemSize and sizeDelta changes; the cross-axis size is kept, and
        /// the scale is reset to one.
        /// </summary>
        public virtual void SetSize(float pSize, bool isVertical = true)
        {
            if (isVertical)
            {
                itemSize.y = pSize;
            }
            else
            {
                itemSize.x = pSize;
            }

            if (isVertical)
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, itemSize.y);
            }
            else
            {
                rectTransform.sizeDelta = new Vector2(itemSize.x, rectTransform.sizeDelta.y);
            }

            rectTransform.localScale = Vector3.one;
            UpdateView();
        }

        public virtual void UpdateView(object viewData = null)
        {
            // Shows the GameObject name, which DynamicScrollView sets to the item's 1-based
            // position.
            indexText.text = transform.name;
        }

        public virtual void OnRemoveMe()
        {
            dynamicScrollView.OnRemoveListItem(this);
        }
    }
}
