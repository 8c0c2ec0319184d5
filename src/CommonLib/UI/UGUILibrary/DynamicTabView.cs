/*
 * Builds a tab control from pairs of a button and a panel, each pair held in a TabViewItem, and
 * tracks which index is active. InitializeList either clones defaultItemCount pairs from the
 * templates or re-binds the items already in tabViewItemList. A button click comes in through
 * OnClickTabButton, passes the optional veto delegate and the isInChanging guard, and reaches
 * ChangeTabPanel. That method pushes the new index into every item, notifies every panel and
 * refreshes the view through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    public class DynamicTabView : MonoBehaviour
    {
        /// <summary>
        /// A handler that returns false cancels the tab change for that click.
        /// </summary>
        public delegate bool OnClickTabButtonCheckValidDelegate();
        public bool isAlwaysUpdateRefresh;
        public TabButton TabButtonRef;
        public TabPanel TabPanelRef;

        List<TabButton> tabBtnList;
        List<TabPanel> tabPanelList;
        /// <summary>
        /// Public, so items can be set up ahead of time; InitializeList then re-binds them instead
        /// of cloning.
        /// </summary>
        public List<TabViewItem> tabViewItemList;

        public int activeTabIndex;

        public RectTransform contentArea;

        public OnClickTabButtonCheckValidDelegate OnClickTabButtonCheckValid;

        bool isInChanging;

        public bool isOnEnableInit = true;

        public int defaultItemCount = 3;

        void OnEnable()
        {
            if (isOnEnableInit)
            {
                InitializeList();
            }
        }

        void Update()
        {
            if (isAlwaysUpdateRefresh)
            {
                RefreshView();
            }
        }

        public virtual void ClearOldTabPanelViews()
        {
            if (tabViewItemList != null)
            {
                for (int i = 0; i < tabViewItemList.Count; i++)
                {
                    if (tabViewItemList[i] != null)
                    {
                        tabViewItemList[i].DestroySelf();
                    }
                }
            }
        }

        public virtual void InitializeList()
        {
            if (tabViewItemList == null)
            {
                ClearOldTabPanelViews();

                tabViewItemList = new List<TabViewItem>();

                for (int i = 0; i < defaultItemCount; i++)
                {
                    var itemTest = InitializeNewItem(i);
                    tabViewItemList.Add(itemTest);
                }
            }
            else
            {
				// Existing items get indices matching their list order, so index i always selects
				// the i-th entry.
				for (int i = 0; i < tabViewItemList.Count; i++)
				{
					tabViewItemList[i].tabIndex = i;
					tabViewItemList[i].activeTabIndex = activeTabIndex;
					tabViewItemList[i].Init(this, i, activeTabIndex, tabViewItemList[i].tabButton, tabViewItemList[i].tabPanel);
				}
            }

			RefreshView();
        }

        /// <summary>
        /// Buttons are cloned next to the template button, and panels go under contentArea. If
        /// either template is missing, the item comes back without a button, panel or index set.
        /// </summary>
        protected virtual TabViewItem InitializeNewItem(int index)
        {
            var newItem = new TabViewItem();

            if (TabButtonRef != null && TabPanelRef != null)
            {
                // Button
                var newBtn = Instantiate(TabButtonRef);
                newBtn.transform.SetParent(TabButtonRef.transform.parent);
                // Button clones get the view's own name plus the index, e.g. "Tabs_btn2"; all
                // panel clones share one name.
                newBtn.name = name + "_btn" + index;
                newBtn.transform.localScale = Vector3.one;
                newBtn.transform.localRotation = Quaternion.identity;
                newBtn.gameObject.SetActive(true);

                // Panel
                var newPanel = Instantiate(TabPanelRef);
                newPanel.name = name + "_panel";
                newPanel.transform.SetParent(contentArea.transform);
                newPanel.transform.localScale = Vector3.one;
                newPanel.transform.localRotation = Quaternion.identity;
                newPanel.gameObject.SetActive(true);

                newItem.Init(this, index, activeTabIndex, newBtn, newPanel);
            }

            return newItem;
        }

        public virtual void RefreshView()
        {
            for (int i = 0; i < tabViewItemList.Count; i++)
            {
                // Only the active index changes here; each item keeps its own tabIndex.
                tabViewItemList[i].UpdateView(tabViewItemList[i].tabIndex, activeTabIndex);
            }
        }

        public virtual void AddNewElement()
        {
        }

        #region ChangeTabPanel
        public virtual void OnClickTabButton(TabViewItem tabViewItem)
        {
            if(OnClickTabButtonCheckValid != null && !OnClickTabButtonCheckValid())
            {
                return;
            }
            if (isInChanging)
            {
                return;
            }
            
            ChangeTabPanel(tabViewItem.tabIndex);
        }

        public virtual void ChangeTabPanel(int changeToTabIndex)
        {
            // Choosing the current tab does nothing, so panels get no OnTabChanged call and the
            // view is not refreshed.
            if (activeTabIndex == changeToTabIndex)
            {
                return;
            }

            var beforeTabIndex = activeTabIndex;
            activeTabIndex = changeToTabIndex;

            for (int i = 0; i < tabViewItemList.Count; i++)
            {
                // The active index is set before OnTabChanged, so a panel reading IsActive in that
                // call already sees the new tab.
                tabViewItemList[i].activeTabIndex = changeToTabIndex;
                tabViewItemList[i].tabPanel.OnTabChanged();
            }

            ShowChangeAnimation(beforeTabIndex, activeTabIndex);
        }

        public void ShowChangeAnimation(int tabIndex_before, int tabIndex_after)
        {
            StartCoroutine(ShowChangeAnimationCR(tabIndex_before, tabIndex_after));
        }

        /// <summary>
        /// Refreshes immediately and then waits one frame before the coroutine ends.
        /// </summary>
        public IEnumerator ShowChangeAnimationCR(int tabIndex_before, int tabIndex_after)
        {
            RefreshView();
            yield return null;
        }
        #endregion
    }
}
