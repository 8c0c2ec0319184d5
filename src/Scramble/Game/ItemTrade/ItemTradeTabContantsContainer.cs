/*
 * Manages one shop tab: its tab button and, depending on the first shop entry's type, either a
 * list of event banners that each open their own trade list, or a single trade list. For event
 * tabs, m_scrollView holds a shared banner scroll view and there is one ItemTradeContantsContainer
 * per banner. For other tabs, m_scrollView stays null and only the first container is used. The
 * open, close, scroll and update methods branch on whether m_scrollView exists, switching between
 * the banner list and a banner's trade list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Scramble.Game.Master;

namespace Scramble.Game.ItemTrade
{
    public class ItemTradeTabContantsContainer 
    {
        private List<ItemTradeContantsContainer> m_bannerContants = new List<ItemTradeContantsContainer>(10);
        private ItemTradeTabView m_tab;
        /// <summary>
        /// Set only for event tabs; the other methods use it to tell the two layouts apart.
        /// </summary>
        private ItemTradeContantsScrollView m_scrollView;

        public List<ItemTradeContantsContainer> bannerContants { get { return m_bannerContants; } }

        public void Setup(ShopExchangeData[] data, int index, GameObject scrollParent, ItemTradeTabView tab, ItemTradeContantsScrollView scrollObject, ItemTradeBannerView banner, ItemTradeContantsView tradeItem, Action<int> onTabClickedAction, Action<int> onTradeAction, Action<int> onBannerClickedAction)
        {
            m_tab = tab;
            // The tab is wired, and marked selected when it is tab 0, even when no data follows.
            m_tab.Setup(index, index == 0, onTabClickedAction);
            
            if (data == null || data.Length == 0)
            {
                return;
            }

            // The first entry's shop type decides the layout for the whole tab.
            if (data[0].shop_type_enum == Master.eShopType.Event)
            {
                if (m_scrollView == null)
                {
                    m_scrollView = GameObject.Instantiate(scrollObject.gameObject, scrollParent.transform).GetComponent<ItemTradeContantsScrollView>();
                }

                // Bar sizing uses the banner height: three 200-high banners give 600, so a
                // 500-high view shows the bar with size about 0.83.
                float viewAllHeight = banner.height * data.Length;
                bool isShowScrollBar = m_scrollView.height < viewAllHeight;
                float scrollRatio = m_scrollView.height / viewAllHeight; 
                m_scrollView.Setup(isShowScrollBar, scrollRatio, null, eScrollType.Banner, string.Empty, 10000); 
                // Only tab 0 shows its banner list at start.
                m_scrollView.gameObject.SetActive(index == 0);
            
                for (int i = 0; i < data.Length; i++)
                {
                    // Banners are laid out by order.
                    var bannerItem = ShopExchangeData.GetShopExchangeDataForOrder(data, i);

                    // Containers are created only as needed and are reused on later Setup calls.
                    if (m_bannerContants.Count - 1 < i)
                    {
                        m_bannerContants.Add(new ItemTradeContantsContainer());
                    }
                    
                    // Each banner is parented in the shared list's contents, and its click reports
                    // index i through onBannerClickedAction.
                    m_bannerContants[i].Setup(bannerItem.shop_exchange_products, bannerItem, i, m_scrollView.contantsParent , scrollParent,scrollObject, banner, tradeItem, onBannerClickedAction, onTradeAction);
                    // Each banner's own trade list starts hidden until OpenContants shows it.
                    m_bannerContants[i].SetScrollViewActive(false);
                }
            }
            else
            {
                if (m_bannerContants.Count == 0)
                {
                    m_bannerContants.Add(new ItemTradeContantsContainer());
                }

                // Non-event tabs build one container from the first entry only. Its null banner
                // parent is never read, because the container makes a banner only for event shops.
                m_bannerContants[0].Setup(data[0].shop_exchange_products, data[0], 0, null, scrollParent, scrollObject, banner, tradeItem, onBannerClickedAction, onTradeAction);
            }
        }

        /// <summary>
        /// Event tabs scroll the banner list; other tabs scroll their single trade list.
        /// ScrollEnable below branches the same way.
        /// </summary>
        public void MoveTopScroll()
        {
            if (m_scrollView == null)
            {
                if (m_bannerContants != null && m_bannerContants.Count != 0)
                {
                    m_bannerContants[0].MoveTopScroll();
                }
            }
            else
            {
                m_scrollView.MoveTopScroll();
            }
        }

        public void ScrollEnable(bool active)
        {
            if (m_scrollView == null)
            {
                if (m_bannerContants != null && m_bannerContants.Count != 0)
                {
                    m_bannerContants[0].ScrollEnaible(active);
                }
            }
            else
            {
                m_scrollView.ScrollEnaible(active);
            }
        }

        /// <summary>
        /// For event tabs, this first closes the given banner's trade list, which also shows the
        /// banner list, then sets the banner list to isActive. For other tabs, it opens or closes
        /// container 0.
        /// </summary>
        public void SetActive(bool isActive, int currentBannerIndex)
        {
            m_tab.SetTabActive(isActive);
            
            if (m_scrollView != null)
            {
                CloseContants(currentBannerIndex);
                m_scrollView.gameObject.SetActive(isActive);
            }
            else if (isActive)
            {
                OpenContants(0);
            }
            else
            {
                CloseContants(0);
            }
        }

        /// <summary>
        /// Hides the banner list, if there is one, and shows the chosen banner's trade list. An
        /// index past the end falls back to 0, e.g. index 5 with three banners opens banner 0.
        /// </summary>
        public void OpenContants(int index)
        {
            if (m_bannerContants.Count == 0)
            {
                return;
            }

            if (m_bannerContants.Count <= index)
            {
                index = 0;
            }

            if (m_scrollView != null)
            {
                m_scrollView.gameObject.SetActive(false);
            }
            m_bannerContants[index].SetScrollViewActive(true);
        }

        /// <summary>
        /// Reverse of OpenContants: shows the banner list, if there is one, and hides the chosen
        /// trade list, with the same fallback to 0.
        /// </summary>
        public void CloseContants(int index)
        {
            if (m_bannerContants.Count == 0)
            {
                return;
            }

            if (m_bannerContants.Count <= index)
            {
                index = 0;
            }

            if (m_scrollView != null)
            {
                m_scrollView.gameObject.SetActive(true);
            }
            m_bannerContants[index].SetScrollViewActive(false);
        }

        /// <summary>
        /// An out-of-range banner index falls back to 0 before the update goes to that banner's
        /// container.
        /// </summary>
        public void UpdateView(int bannerIndex, int itemIndex, int tradeNum, long tradeTerm, bool isOnlySoldOut, int prossessionPoint)
        {
            if (bannerIndex >= m_bannerContants.Count)
            {
                bannerIndex = 0;
            }

            m_bannerContants[bannerIndex].UpdateView(itemIndex, tradeNum, tradeTerm, isOnlySoldOut, prossessionPoint);
        }
    }
}
