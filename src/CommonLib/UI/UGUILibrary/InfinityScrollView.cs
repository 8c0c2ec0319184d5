using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace CommonLib.UI.UGUILibrary
{
    /// <summary>
    /// Vertical recycling list: of totalNumberItem entries only the ones in view plus a margin have
    /// an item object (itemGenerate of them, or as many as fit the view plus two when it is 0). On
    /// scroll the items whose index left that window are re-pointed to the new indices through
    /// Reload. Entries are laid out from the top: listHeaderSize, then the active list_skip_Object
    /// objects, then each entry's size from itemSizeDataList, then listFooterSize.
    /// </summary>
    public class InfinityScrollView : MonoBehaviour
    {
        public enum LocationType
        {
            /// <summary>An item keeps its own x; only y is laid out.</summary>
            LocalPosition,
            /// <summary>An item is placed at overrideX, with y laid out down from overrideY.</summary>
            Override,
            /// <summary>LocalPosition under the name the skip result list uses.</summary>
            Relative = LocalPosition,
        }

        /// <summary>LocalPosition under the name the guild lists use.</summary>
        public static class eLocationType
        {
            public const LocationType USE_INPUT_DATA = LocationType.LocalPosition;
        }

        public ScrollRect scrollRect;
        public GameObject prefab;
        public bool setupOnAwake;
        public int totalNumberItem;
        public int itemGenerate;
        public LocationType locationType;
        public float overrideX;
        public float overrideY;
        public float listHeaderSize;
        public float listFooterSize;
        /// <summary>Fixed objects (headers) that take the first places of the list.</summary>
        public List<GameObject> list_skip_Object = new List<GameObject>();

        protected List<GameObject> listItem = new List<GameObject>();
        protected List<float> itemSizeDataList = new List<float>();
        /// <summary>Header, entries and footer; the active skip objects come on top of it.</summary>
        protected float scrollListSize;
        /// <summary>The entry index each item of listItem shows, -1 for none.</summary>
        protected int[] arrayCurrent;
        /// <summary>First index of the shown window at the last reload.</summary>
        protected int cacheOld = -1;
        protected bool isInit;
        protected bool isInitting;

        public float ScrollPos_Top
        {
            get { return 0f; }
        }

        public float ScrollPos_Bottom
        {
            get { return Mathf.Max(0f, scrollListSize + GetSkipSize() - GetViewHeight()); }
        }

        void Awake()
        {
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>();
            }
            scrollRect.onValueChanged.AddListener(OnScrollChange);
            if (setupOnAwake)
            {
                Setup(true);
            }
        }

        void Update()
        {
            // Entry sizes may change while shown (an entry shrinking away), so they are checked
            // every frame.
            if (isInit)
            {
                UpdateListSize();
            }
        }

        public virtual void InitializeList()
        {
            Setup(true);
        }

        /// <summary>
        /// Sets the number of entries and lays the list out again, keeping the scroll position.
        /// </summary>
        public void Setup(int count)
        {
            totalNumberItem = count;
            Setup(false);
        }

        /// <summary>
        /// Recalculates the sizes, makes or removes item objects to fit the count, and reloads every
        /// item. isResetPos scrolls back to the top.
        /// </summary>
        public void Setup(bool isResetPos = false)
        {
            RecalculateListSize();

            RectTransform content = scrollRect.content;
            content.sizeDelta = new Vector2(content.sizeDelta.x, scrollListSize + GetSkipSize());

            int count = Mathf.Min(totalNumberItem, itemGenerate > 0 ? itemGenerate : GetFitCount());
            while (listItem.Count < count)
            {
                GameObject obj = Instantiate(prefab, content, false);
                obj.SetActive(true);
                listItem.Add(obj);
            }
            while (listItem.Count > count)
            {
                Destroy(listItem[listItem.Count - 1]);
                listItem.RemoveAt(listItem.Count - 1);
            }

            if (isResetPos)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, ScrollPos_Top);
            }

            isInit = true;
            InternalReload();
        }

        /// <summary>
        /// Every entry gets the height of the prefab.
        /// </summary>
        public virtual void RecalculateListSize()
        {
            float size = prefab.GetComponent<RectTransform>().GetHeight();
            itemSizeDataList = new List<float>();
            scrollListSize = listHeaderSize;
            for (int i = 0; i < totalNumberItem; i++)
            {
                itemSizeDataList.Add(size);
                scrollListSize += size;
            }
            scrollListSize += listFooterSize;
        }

        /// <summary>
        /// Subclasses whose entry sizes change write them into itemSizeDataList here and lay the
        /// list out again when the total changes.
        /// </summary>
        public virtual void UpdateListSize()
        {
        }

        /// <summary>
        /// Points every item at the window of entries at the current scroll position again.
        /// </summary>
        protected void InternalReload()
        {
            ReloadWindow(GetFirstIndex(), true);
        }

        public virtual void OnScrollChange(Vector2 vec)
        {
            OnScrollChange(vec, false);
        }

        /// <summary>
        /// Re-points the items when the first shown index changed, or always with isForce.
        /// </summary>
        public void OnScrollChange(Vector2 vec, bool isForce)
        {
            if (!isInit)
            {
                return;
            }
            int first = GetFirstIndex();
            if (!isForce && first == cacheOld)
            {
                return;
            }
            ReloadWindow(first, isForce);
        }

        /// <summary>
        /// Places the item for the entry and hands it the index.
        /// </summary>
        protected virtual void Reload(GameObject obj, int indexReload)
        {
            obj.transform.name = "item_" + indexReload;

            int loc = GetLocaltionWithSkip(indexReload);

            Vector3 pos = Vector3.zero;
            if (locationType == LocationType.LocalPosition)
            {
                pos.x = obj.transform.localPosition.x;
                pos.y = obj.transform.localPosition.y;
            }
            else
            {
                pos = new Vector2(overrideX, overrideY);
            }
            obj.transform.localPosition = GetLocationAppear(pos, loc);

            InfinityBaseItem item = obj.GetComponent<InfinityBaseItem>();
            if (item != null)
            {
                item.Reload(this, indexReload);
            }
        }

        internal void ReloadItem(GameObject obj, int index)
        {
            Reload(obj, index);
        }

        /// <summary>
        /// The place of the entry in the list, counting the active skip objects before it.
        /// </summary>
        protected int GetLocaltionWithSkip(int index)
        {
            int loc = index;
            foreach (GameObject obj in list_skip_Object)
            {
                if (obj != null && obj.activeSelf)
                {
                    loc++;
                }
            }
            return loc;
        }

        /// <summary>
        /// The position of the place loc: y is the distance from the top of the list below the
        /// start y (overrideY for Override, 0 otherwise); x and z stay as given.
        /// </summary>
        protected Vector3 GetLocationAppear(Vector3 pos, int loc)
        {
            float offset = listHeaderSize;
            int skipped = 0;
            foreach (GameObject obj in list_skip_Object)
            {
                if (skipped < loc && obj != null && obj.activeSelf)
                {
                    offset += obj.GetComponent<RectTransform>().GetHeight();
                    skipped++;
                }
            }
            for (int i = 0; i < loc - skipped && i < itemSizeDataList.Count; i++)
            {
                offset += itemSizeDataList[i];
            }
            pos.y = (locationType == LocationType.Override ? overrideY : 0f) - offset;
            return pos;
        }

        /// <summary>
        /// Scrolls the content to the position over animTime seconds, slowing towards the end.
        /// </summary>
        public IEnumerator ScrollToVertiacalTargetPosCR(float targetScrollPos, float animTime = 0.2f)
        {
            RectTransform content = scrollRect.content;
            float startPosY = content.anchoredPosition.y;
            float eclipsedTime = 0f;
            while (true)
            {
                float rate = animTime > 0f ? Mathf.Clamp01(eclipsedTime / animTime) : 1f;
                float y = Mathf.Lerp(startPosY, targetScrollPos, Mathf.Sin(rate * Mathf.PI * 0.5f));
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
                if (rate >= 1f)
                {
                    break;
                }
                yield return null;
                eclipsedTime += Time.deltaTime;
            }
        }

        private void ReloadWindow(int first, bool isAll)
        {
            int count = listItem.Count;
            first = Mathf.Clamp(first, 0, Mathf.Max(0, totalNumberItem - count));
            cacheOld = first;

            if (arrayCurrent == null || arrayCurrent.Length != count)
            {
                arrayCurrent = new int[count];
                for (int i = 0; i < count; i++)
                {
                    arrayCurrent[i] = -1;
                }
            }

            // Items still inside the window keep their entry; the others take the entries that
            // came into it.
            var kept = new HashSet<int>();
            var free = new List<int>();
            for (int i = 0; i < count; i++)
            {
                int index = arrayCurrent[i];
                if (!isAll && index >= first && index < first + count && kept.Add(index))
                {
                    continue;
                }
                free.Add(i);
            }

            int next = 0;
            for (int index = first; index < first + count; index++)
            {
                if (kept.Contains(index))
                {
                    continue;
                }
                int i = free[next++];
                arrayCurrent[i] = index;
                Reload(listItem[i], index);
            }
        }

        /// <summary>
        /// The first entry whose bottom is below the top of the view.
        /// </summary>
        private int GetFirstIndex()
        {
            float top = scrollRect.content.anchoredPosition.y - listHeaderSize - GetSkipSize();
            float bottom = 0f;
            for (int i = 0; i < itemSizeDataList.Count; i++)
            {
                bottom += itemSizeDataList[i];
                if (bottom > top)
                {
                    return i;
                }
            }
            return itemSizeDataList.Count;
        }

        /// <summary>
        /// As many items as fit the view at the smallest entry size, and one more at each end.
        /// </summary>
        private int GetFitCount()
        {
            float size = float.MaxValue;
            foreach (float s in itemSizeDataList)
            {
                if (s > 0f && s < size)
                {
                    size = s;
                }
            }
            if (size == float.MaxValue)
            {
                return totalNumberItem;
            }
            return Mathf.CeilToInt(GetViewHeight() / size) + 2;
        }

        private float GetViewHeight()
        {
            RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.GetComponent<RectTransform>();
            return view.GetHeight();
        }

        private float GetSkipSize()
        {
            float size = 0f;
            foreach (GameObject obj in list_skip_Object)
            {
                if (obj != null && obj.activeSelf)
                {
                    size += obj.GetComponent<RectTransform>().GetHeight();
                }
            }
            return size;
        }
    }
}
