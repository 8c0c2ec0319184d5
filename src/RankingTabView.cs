/*
 * Drives a tab bar that creates defaultItemCount tab items on its first initialization or re-binds
 * the existing ones on later calls, then reports tab changes through a callback. ChangeTabPanel
 * ignores a selection of the already active tab. Otherwise it stores the new index, refreshes
 * every item's view and then invokes the callback with that index.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RankingTabView : DynamicTabView 
{
    private Action<int>  m_changeCallBack;



    public void InitializeList(Action<int> callback)
    {
        // On the first call the old panels are cleared and new items are created. On later calls
        // each existing item is re-initialised with its list position as its tab index.
        if (tabViewItemList == null)
        {
            ClearOldTabPanelViews();

            tabViewItemList = new System.Collections.Generic.List<TabViewItem>();
            for (int i = 0; i < defaultItemCount; i++)
            {
                TabViewItem view = InitializeNewItem(i);
                tabViewItemList.Add(view);
            }
        }
        else
        {
            for (int i = 0; i < tabViewItemList.Count; i++)
            {
                tabViewItemList[i].tabIndex = i;
                tabViewItemList[i].activeTabIndex = this.activeTabIndex;
                tabViewItemList[i].Init(this, i, this.activeTabIndex, tabViewItemList[i].tabButton, tabViewItemList[i].tabPanel);
            }
        }

        RefreshView();

        // The callback is stored after RefreshView, which never invokes it, so initialization
        // itself reports no tab change.
        m_changeCallBack = callback;
    }

    void Update()
    {
        if(isAlwaysUpdateRefresh)
        {
            this.RefreshView();
        }
    }

    public override void OnClickTabButton(TabViewItem tabViewItem)
    {
        this.ChangeTabPanel(tabViewItem.tabIndex);
    }

    public override void ChangeTabPanel(int changeToTabIndex)
    {
        // Reselecting the current tab returns early, so neither a refresh nor the callback
        // happens.
        if (this.activeTabIndex == changeToTabIndex)
        {
            return;
        }

        this.activeTabIndex = changeToTabIndex;

        RefreshView();

        if (m_changeCallBack != null)
        {
            m_changeCallBack(this.activeTabIndex);
        }
    }

    public override void RefreshView()
    {
        for (int i = 0; i < tabViewItemList.Count; i++)
        {
            // Each item receives its own index and the active index so it can decide its on or off
            // look.
            tabViewItemList[i].UpdateView(tabViewItemList[i].tabIndex, this.activeTabIndex);
        }
    }
}
