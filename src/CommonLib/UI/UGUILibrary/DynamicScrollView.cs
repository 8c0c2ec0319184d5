/*
 * Builds a scrolling list of cloned ScrollItem objects and lays them out in one column or row
 * inside scrollContent. InitializeList destroys any earlier clones, makes defaultItemCount new
 * ones and runs the layout. The layout walks itemList in order, stacking items from a running edge
 * position, and then sizes the content to fit. AddNewElement and OnRemoveListItem change itemList
 * and lay it out again; adding also scrolls to the end. Each item keeps a reference back to this
 * view so it can ask to be removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    public class DynamicScrollView : MonoBehaviour
    {
        /// <summary>
        /// Picks the stacking axis; InitializeList also locks ScrollRect to this axis only.
        /// </summary>
        public bool isVertical;
        /// <summary>
        /// When set, the layout is redone every frame, so size changes made elsewhere show at once.
        /// </summary>
        public bool isAlwaysUpdateRefresh;
        public ScrollItem scrollItemRef;

        public RectTransform scrollContent;

        public ScrollRect scrollRect;

        public bool isOnEnableInit = true;

        public int defaultItemCount = 15;

        protected List<ScrollItem> itemList;
        /// <summary>
        /// x is the gap along horizontal stacking and the left margin in vertical mode; y is the
        /// reverse.
        /// </summary>
        public Vector3 itemInterval = new Vector3(10, 10);

        void OnEnable()
        {
            if (isOnEnableInit)
            {
                InitializeList();
            }
        }

        /// <summary>
        /// Relies on InitializeList having run first so that itemList exists.
        /// </summary>
        void Update()
        {
            if (isAlwaysUpdateRefresh)
            {
                RefreshListAndContenHeight();
            }
        }

        /// <summary>
        /// Only the GameObjects are destroyed here; InitializeList replaces the list right after.
        /// </summary>
        public virtual void ClearOldElements()
        {
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i] != null)
                    {
                        Destroy(itemList[i].gameObject);
                    }
                }
            }
        }

        public virtual void InitializeList()
        {
            ClearOldElements();

            itemList = new List<ScrollItem>();

            for (int i = 0; i < defaultItemCount; i++)
            {
                // Items are named by 1-based position, e.g. "1" to "15"; ScrollItem.UpdateView
                // shows this name.
                var itemTest = InitializeNewItem((string.Empty + (i + 1)));
                itemList.Add(itemTest);
            }

            RefreshListAndContenHeight();

            scrollRect.vertical = isVertical;
            scrollRect.horizontal = !isVertical;
        }

        /// <summary>
        /// Vertical example: itemInterval.y 10, heights 50 and 30. The edge starts at -10, and item
        /// 0 is placed there. The edge then moves to -70, where item 1 goes, and ends at -110. The
        /// content height is therefore 110, a gap before the first item and after each item. The
        /// cross-axis size is fixed at 400.
        /// </summary>
        protected virtual void RefreshListAndContenHeight()
        {
            float preItemPos = 0;

            if (isVertical)
            {
                preItemPos = -itemInterval.y;
            }
            else
            {
                preItemPos = itemInterval.x;
            }

            for (int i = 0; i < itemList.Count; i++)
            {
                var itemObj = itemList[i];
                // The item is placed before the edge moves, so each item starts at the current
                // edge.
                SetItemPosition(i, preItemPos, isVertical);

                if (isVertical)
                {
                    preItemPos -= (itemObj.itemSize.y + itemInterval.y);
                }
                else
                {
                    preItemPos += (itemObj.itemSize.x + itemInterval.x);
                }

                itemObj.UpdateView();
            }

            if (isVertical)
            {
                scrollContent.sizeDelta = new Vector2(400, Mathf.Abs(preItemPos));
            }
            else
            {
                scrollContent.sizeDelta = new Vector2(Mathf.Abs(preItemPos), 400);
            }
        }

        /// <summary>
        /// The scroll axis uses itemSize and puts the item's centre half its size past the edge.
        /// The cross axis uses the RectTransform's own size plus the interval margin. itemOffset
        /// shifts the result, and an out-of-range index does nothing.
        /// </summary>
        protected virtual void SetItemPosition(int itemIndex, float preItemPos, bool isVertical = true)
        {
            if (itemList != null && itemList.Count > itemIndex)
            {
                var itemObj = itemList[itemIndex];
                Vector2 itemOffset = itemObj.itemOffset;

                if (isVertical == true)
                {
                    itemObj.rectTransform.anchoredPosition3D = new Vector3(itemInterval.x + itemObj.rectTransform.sizeDelta.x / 2 + itemOffset.x, preItemPos - itemObj.itemSize.y / 2 + itemOffset.y, 0);
                }
                else     // Horizontal
                {
                    itemObj.rectTransform.anchoredPosition3D = new Vector3(preItemPos + itemObj.itemSize.x / 2 + itemOffset.x, -itemInterval.y - itemObj.rectTransform.sizeDelta.y / 2 + itemOffset.y, 0);
                }
            }
        }

        protected virtual ScrollItem InitializeNewItem(string name)
        {
            ScrollItem newItem = Instantiate(scrollItemRef);
            newItem.name = name;
            newItem.transform.SetParent(scrollContent.transform);
            newItem.transform.localScale = Vector3.one;
            newItem.transform.localRotation = Quaternion.identity;
            newItem.gameObject.SetActive(true);
            newItem.dynamicScrollView = this;

            return newItem;
        }

        /// <summary>
        /// Mathf.Lerp clamps its t, so when i overshoots 1 on the last frame the position still
        /// lands exactly on targetPos.
        /// </summary>
        protected IEnumerator MoveTowardsTarget(float time, float fromPos, float targetPos)
        {
            float i = 0.0f;
            float rate = 1.0f / time;
            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                if (isVertical == true)
                {
                    scrollRect.verticalNormalizedPosition = Mathf.Lerp(fromPos, targetPos, i);
                }
                else
                {
                    scrollRect.horizontalNormalizedPosition = Mathf.Lerp(fromPos, targetPos, i);
                }

                yield return 0;
            }
        }

        public virtual void AddNewElement()
        {
            if (itemList == null)
            {
                return;
            }

            int currentItemCount = itemList == null ? 0 : itemList.Count;

            var newItem = InitializeNewItem((string.Empty + (currentItemCount + 1)));
            itemList.Add(newItem);

            RefreshListAndContenHeight();

            float fromPos = isVertical ? scrollRect.verticalNormalizedPosition : scrollRect.horizontalNormalizedPosition;
            // For ScrollRect, vertical 0 is the bottom and horizontal 1 is the right end, so this
            // scrolls to the newly added last item.
            float targetPos = isVertical ? 0 : 1;
            StartCoroutine(MoveTowardsTarget(0.2f, fromPos, targetPos));
        }

        public virtual void OnRemoveListItem(ScrollItem pItem)
        {
            if (itemList == null)
            {
                return;
            }
            // The item is taken out of the list before the layout runs, so the remaining items
            // close the gap and are positioned again by their new indices.
            itemList.Remove(pItem);
            DestroyImmediate(pItem.gameObject);

            RefreshListAndContenHeight();
        }
    }
}
