/*
 * Lists quest-skip results in a recycled vertical scroll view, adding one entry per call to
 * InitializeList or AddResultItem. Each call stores the treasures with a height derived from their
 * count, rebuilds the list, and scrolls to the new entry's top. Reload detects the newest entry
 * once and stores a pending opening that runs the node's OpenAnimation. Whichever scroll coroutine
 * finishes next runs that opening, or Reload runs it at once for the first entry. Release resets
 * this state so InitializeList can run again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.World.Common.Skip
{
	public class SkipResultScrollView : InfinityScrollView
	{
		/// <summary>
		/// Holds one entry's data and its fixed height. With the defaults (4 per row, max 10, 400,
		/// 680, 280), 3 items give 400 and 6 give 680. For 10 items, i = 2 matches (10 &gt; 8 and
		/// 10 &lt;= 12), which adds 1 × 280 for a height of 960.
		/// </summary>
		private class TreasuresData
		{
			private SkipTreasuresData[] m_skipTreasuresDataList;
			private SkipTreasureBoxData m_treasureBoxData;
			private int m_itemHeight;

			public SkipTreasuresData[] skipTreasuresDataList { get { return m_skipTreasuresDataList; } }
			public SkipTreasureBoxData treasureBoxData { get { return m_treasureBoxData; } }
			public int itemHeight {get {return m_itemHeight;} }

			public TreasuresData(SkipTreasuresData[] treasuresDataList , SkipTreasureBoxData boxData,SkipResultScrollView scrollView)
			{
				m_skipTreasuresDataList = treasuresDataList;
				m_treasureBoxData = boxData;

				int dataCount = treasuresDataList.Length;
				if(dataCount <= scrollView.treasuresRowCount)
				{
					m_itemHeight = scrollView.oneRowHeight;
				}
				else
				{
					m_itemHeight = scrollView.twoRowHeight;
				}
				int addRowCount = 0;
				for (int i = 2; i < scrollView.treasuresRowMax; i++)
				{
					if(dataCount > scrollView.treasuresRowCount  *i && dataCount <= scrollView.treasuresRowCount  *(i+1))
					{
						addRowCount = i - 1;
						break;
					}
				}

				// This adds to the height chosen above; counts above
				// m_treasuresRowCount * m_treasuresRowMax add no extra
				// rows.
				m_itemHeight += scrollView.scrollSize * addRowCount;
			}
		}
		
		[SerializeField]
		private GameObject m_maskObj;

		[SerializeField]
		private int  m_showItemMax         = 10;

		[SerializeField]
		private int  m_oneRowHeight       = 400;
		[SerializeField]
		private int  m_twoRowHeight       = 680;
		[SerializeField]
		private int  m_scrollSize         = 280;
		[SerializeField]
		private int  m_treasuresRowCount  = 4;
		[SerializeField]
		private int  m_treasuresRowMax    = 10;

		private List<TreasuresData> m_resultItemList
				= new List<TreasuresData>();

		/// <summary>
		/// Number of entries whose opening has been started. Reload compares it with the list count
		/// so that each new entry animates only once.
		/// </summary>
		private int m_totalItemCount;
		/// <summary>
		/// Sum of the heights of entries already added, used as the scroll target for the next
		/// entry.
		/// </summary>
		private int m_totalItemHeight;

		private System.Action m_playAnimeCallBack;

		private bool m_isEndAnimation;

		public GameObject maskObj{ get{return m_maskObj;}}
		public int oneRowHeight{ get{return m_oneRowHeight;}}
		public int twoRowHeight{ get{return m_twoRowHeight;}}
		public int scrollSize{ get{return m_scrollSize;}}
		public int treasuresRowCount{ get{return m_treasuresRowCount;}}
		public int treasuresRowMax{ get{return m_treasuresRowMax;}}

		public bool isEndAnimation{ get{return m_isEndAnimation;} set {m_isEndAnimation = value;} }

		void Awake()
		{
			scrollRect = GetComponent<ScrollRect>();
			scrollRect.onValueChanged.RemoveAllListeners();
			scrollRect.onValueChanged.AddListener(OnScrollChange);
			if(setupOnAwake) Setup(true);
		}

		public override void InitializeList()
		{

		}

		public void InitializeList(SkipTreasuresData[] skipTreasuresDataList , SkipTreasureBoxData boxData)
		{
			// Further calls return early until Release clears isInitting.
			if(isInitting)
				return;

			isInitting = true;
			
			itemGenerate += 1;
			TreasuresData data = new TreasuresData(skipTreasuresDataList,boxData,this);
			m_resultItemList.Add(data);
			Setup(m_resultItemList.Count);
			InternalReload();
			// The target is the total before this entry, so the view scrolls to the new entry's
			// top; this entry's height is added afterwards. For the first entry the target is 0.
			StartCoroutine(ScrollToVertiacalTargetPos(m_totalItemHeight,0.2f));

			m_totalItemHeight += data.itemHeight;
		}

		public void AddResultItem(SkipTreasuresData[] skipTreasuresDataList, SkipTreasureBoxData boxData)
		{
			itemGenerate += 1;
			// itemGenerate grows by one per entry but is capped at m_showItemMax.
			if(itemGenerate >= m_showItemMax) itemGenerate = m_showItemMax;
			TreasuresData data = new TreasuresData(skipTreasuresDataList,boxData,this);
			m_resultItemList.Add(data);
			Setup(m_resultItemList.Count);
			InternalReload();

			m_maskObj.SetActive(true);

			StartCoroutine(ScrollToVertiacalTargetPos(m_totalItemHeight,1f));

			m_totalItemHeight += data.itemHeight;

		}

		protected override void Reload(GameObject obj, int indexReload)
		{
			obj.transform.name = "item_" + indexReload;
			int itemHiddenCount = GetLocaltionWithSkip(indexReload);
			Vector3 pos = Vector3.zero;
			if (locationType == LocationType.Relative)
			{
				pos.x = obj.transform.localPosition.x;
				pos.y = obj.transform.localPosition.y;
			}
			else
			{
				pos = new Vector2(overrideX, overrideY);
			}
			pos   = GetLocationAppear(pos, itemHiddenCount);
			obj.transform.localPosition = pos;
			QuestSkipResultNode item = obj.GetComponent<QuestSkipResultNode>();

			bool isPlayAnime = false;
			// Only the last entry gets the opening, and only the first time it is reloaded after
			// being added. Recycled reloads of the same index leave isPlayAnime false, so the
			// icons are shown at once.
			if(indexReload + 1 == m_resultItemList.Count)
			{
				if(m_totalItemCount != indexReload + 1)
				{
					m_totalItemCount++;
					isPlayAnime = true;
				}
			}

			if(isPlayAnime)
			{
				// Stored rather than run, so it starts after the scroll to this entry ends. Its
				// row callback moves the view by the node's scrollSize minus 70, which is 210 with
				// the node default.
				m_playAnimeCallBack =  delegate {
					StartCoroutine(item.OpenAnimation(delegate {
						StartCoroutine(ScrollToVertiacalMovePos(item.scrollSize - 70.0f,0.2f));
					},delegate {m_isEndAnimation = true;}));
				};
			}
			// Init must run before any stored opening plays, because OpenAnimation walks the icon
			// list that Init builds. The count shown is the 1-based entry index.
			item.Init(indexReload+1 ,m_resultItemList[indexReload].skipTreasuresDataList, m_resultItemList[indexReload].treasureBoxData ,isPlayAnime);

			// For the first entry the opening runs here instead of waiting for a scroll to finish.
			if(m_totalItemCount == 1) 
			{
				if(m_playAnimeCallBack != null) 
				{
					m_playAnimeCallBack();
					m_playAnimeCallBack = null;
				}
			}
		}
		public override void UpdateListSize()
		{
			if (!isInitting)
				return;
			
			float newListSize = 0;
			newListSize += listHeaderSize;
			for (int i = 0; i < m_resultItemList.Count; i++)
			{
				// Writes by index, so itemSizeDataList must already hold one slot per entry, as
				// RecalculateListSize builds it.
				itemSizeDataList[i] = m_resultItemList[i].itemHeight;
				newListSize += m_resultItemList[i].itemHeight;
			}
			newListSize += listFooterSize;
			
			if (scrollListSize != newListSize)
			{
				scrollListSize = newListSize;
				Setup();
				OnScrollChange(Vector2.zero, true);
			}
		}

		public override void RecalculateListSize()
		{
			scrollListSize = 0;
			itemSizeDataList = new List<float>();
			scrollListSize += listHeaderSize;
			for (int i = 0; i < m_resultItemList.Count; ++i)
			{
				float itemSize = m_resultItemList[i].itemHeight; 
				itemSizeDataList.Add(itemSize);
				scrollListSize += itemSize;
			}
			scrollListSize += listFooterSize;
		}

		IEnumerator ScrollToVertiacalTargetPos(float targetScrollPos, float animTime = 0.2f)
		{
			// When the content barely overflows there is nothing to scroll, so the loading
			// indicator is hidden immediately and any stored opening is played right away.
			if (ScrollPos_Bottom - ScrollPos_Top < 5.0f)
			{
				Menu_NowLoading.Instance.Deactive_Connecting();
				if(m_playAnimeCallBack != null) 
				{
					m_playAnimeCallBack();
					m_playAnimeCallBack = null;
				}
				yield break;
			}
			
			float startPosY = scrollRect.content.anchoredPosition.y;
			
			float eclipsedTime = 0;
			
			while (true)
			{
				float rate = Mathf.Clamp01(eclipsedTime / animTime);
				
				if (rate < 1)
				{
					// Sine easing moves fast and then slows. For example, halfway through the
					// time, t is about 0.71 of the distance.
					float t = Mathf.Sin(rate * Mathf.PI * 0.5f);
					float y = Mathf.Lerp(startPosY, targetScrollPos, t);
					scrollRect.content.anchoredPosition = new Vector2(0f, y);
				}
				else
				{
					Menu_NowLoading.Instance.Deactive_Connecting();
					// Snaps to the exact target, because the last eased frame stops short of it.
					// After a 0.1 s wait, the pending opening runs once and is cleared.
					scrollRect.content.anchoredPosition = new Vector2(0f, targetScrollPos);
						
					yield return new WaitForSeconds(0.1f);
					if(m_playAnimeCallBack != null) 
					{
						m_playAnimeCallBack();
						m_playAnimeCallBack = null;
					}
					break;	
				}
				yield return null;
				eclipsedTime += Time.deltaTime;
			}
		}

		IEnumerator ScrollToVertiacalMovePos(float moveScrollPos, float animTime = 0.2f)
		{
			// Unlike the absolute scroll, this early exit leaves any pending opening stored and
			// does not touch the loading indicator.
			if (ScrollPos_Bottom - ScrollPos_Top < 5.0f)
			{
				yield break;
			}

			float startPosY = scrollRect.content.anchoredPosition.y;
			
			float eclipsedTime = 0;
			
			while (true)
			{
				float rate = Mathf.Clamp01(eclipsedTime / animTime);
				
				if (rate < 1)
				{
					float t = Mathf.Sin(rate * Mathf.PI * 0.5f);
					float y = Mathf.Lerp(startPosY, startPosY + moveScrollPos, t);
					scrollRect.content.anchoredPosition = new Vector2(0f, y);
				}
				else
				{
					scrollRect.content.anchoredPosition = new Vector2(0f, startPosY + moveScrollPos);
					yield return new WaitForSeconds(0.1f);
					if(m_playAnimeCallBack != null) 
					{
						m_playAnimeCallBack();
						m_playAnimeCallBack = null;
					}
					break;	
				}
				yield return null;
				eclipsedTime += Time.deltaTime;
			}
		}
	
		public void Release()
		{
			// Clearing isInitting lets the next InitializeList pass its guard. The counters return
			// to zero so the next entry animates and scrolls from the top.
			isInitting = false;
			m_resultItemList.Clear();
			m_totalItemCount = 0;
			m_totalItemHeight = 0;
			
			foreach (GameObject obj in listItem)
			{
				if (obj != null)
				{
					Destroy(obj);
				}
			}
			listItem.Clear();

			arrayCurrent = null;
			cacheOld = -1;
			isInit = false;
            itemGenerate = 10;
			itemSizeDataList.Clear();
		}
	}
}
