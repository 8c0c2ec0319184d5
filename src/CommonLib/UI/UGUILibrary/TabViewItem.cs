/*
 * Ties a TabButton and a TabPanel to one tab index and records the index of the currently active
 * tab. IsActive compares the two indices. DynamicTabView creates or re-binds these items through
 * Init and refreshes them through UpdateView. The button and panel read IsActive from this object
 * to draw themselves.
 */
using UnityEngine;

namespace CommonLib.UI.UGUILibrary
{
    [System.Serializable]
    public class TabViewItem
    {
        public TabButton tabButton;
        public TabPanel tabPanel;
        public int tabIndex;
        public int activeTabIndex;
        public string tabName;

        public bool hidden;

        public DynamicTabView tabView;

        public bool IsActive
        {
            get
            {
                return tabIndex == activeTabIndex;
            }
        }

        public virtual void Init(DynamicTabView pTabView, int pIndex, int pActiveTabIndex,
            TabButton pTabButton, TabPanel pTabPanel)
        {
            // The index fields are set before the button and panel are initialised, because their
            // first draw reads IsActive and tabIndex.
            tabIndex = pIndex;
            activeTabIndex = pActiveTabIndex;
            tabButton = pTabButton;
            tabPanel = pTabPanel;

            tabView = pTabView;

            tabButton.Init(this, tabView.OnClickTabButton);
            tabPanel.Init(this);
        }

        public virtual void UpdateView(int pIndex, int pActiveTabIndex)
        {
            tabIndex = pIndex;
            activeTabIndex = pActiveTabIndex;

            // A hidden item hides both objects, whatever the active index is.
            if (hidden)
            {
                tabButton.gameObject.SetActive(false);
                tabPanel.gameObject.SetActive(false);
            }
            else
            {
                // Both objects are switched on first; tabPanel.UpdateView then turns the panel off
                // again if this tab is not active, so only the active tab's panel stays visible.
                tabButton.gameObject.SetActive(true);
                tabPanel.gameObject.SetActive(true);
                tabButton.UpdateView();
                tabPanel.UpdateView();
            }
        }

        public virtual void AddTabView()
        {

        }

        public virtual void ShowTabView()
        {

        }

        public virtual void CloseTabView()
        {

        }

        public virtual void DestroySelf()
        {
            tabButton.DestroySelf();
            tabPanel.DestroySelf();
        }
    }
}
