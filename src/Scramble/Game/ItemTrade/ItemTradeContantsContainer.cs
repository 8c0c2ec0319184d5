/*
 * Builds and refreshes the content for one exchange shop: an optional event banner, a scroll view,
 * and a pooled list of trade rows sorted by their order value. Setup instantiates the banner and
 * scroll view on first use and reuses them on later calls, so it can be rerun with new data.
 * SetScrollViewActive needs Setup to have run first, while MoveTopScroll and ScrollEnaible do
 * nothing before then. UpdateView refreshes a single row and the possession-point label after a
 * trade.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Scramble.Game.ItemTrade
{
    public class ItemTradeContantsContainer
    {
        private ItemTradeBannerView m_banner;
        private ItemTradeContantsScrollView m_scrollView;
        private List<ItemTradeContantsView> m_items = new List<ItemTradeContantsView>(15);

        public Transform scrollViewTransform { get { return m_scrollView.transform; } }

        public void Setup(Master.ShopExchangeProductData[] items, Master.ShopExchangeData bannerItem, int index, GameObject bannerParent, GameObject scrollParent, ItemTradeContantsScrollView scrollObject, ItemTradeBannerView banner, ItemTradeContantsView tradeItem, Action<int> onOpenTradeItem, Action<int> onTradeAction)
        {
            // Only event shops get a banner, parented under bannerParent; other shop types never
            // create one, so bannerParent is not read for them.
            if (bannerItem.shop_type_enum == Master.eShopType.Event)
            {
                if (m_banner == null)
                {
                    m_banner = UnityEngine.Object.Instantiate(banner, bannerParent.transform).GetComponent<ItemTradeBannerView>();
                }
                m_banner.Setup(bannerItem.image_path, bannerItem.finished_at, index, onOpenTradeItem); 
            }

            if (m_scrollView == null)
            {
                m_scrollView = UnityEngine.Object.Instantiate(scrollObject, scrollParent.transform).GetComponent<ItemTradeContantsScrollView>();
            }

            // Scrollbar sizing example: five 150-high rows give 750, so a 600-high view shows the
            // bar with size 0.8. With no rows the total is 0 and the bar is hidden.
            float viewAllHeight = tradeItem.height * items.Length;
            bool isShowScrollBar = m_scrollView.height < viewAllHeight;
            float scrollRatio = m_scrollView.height / viewAllHeight; 
            // Normal shops lay their rows directly in the view; any other shop type uses the
            // banner-in-content layout.
            m_scrollView.Setup(isShowScrollBar, scrollRatio, bannerItem.banner_path, bannerItem.shop_type_enum == Master.eShopType.Normal ? eScrollType.DirectContants : eScrollType.BannerInContants, bannerItem.currency_item_image_path, bannerItem.currency_item_count);

            // Rows are indexed by their position after sorting, so the index later passed to
            // UpdateView and reported through onTradeAction follows this sorted order, not the
            // input array.
            var itemArray = items.OrderBy(x => x.order).ToArray(); 

            for (int i = 0; i < itemArray.Length; i++)
            {
                // Rows are created only when the pool is too small; extra rows from an earlier,
                // longer list are hidden below.
                if (m_items.Count - 1 < i)
                {
                    var item = UnityEngine.Object.Instantiate(tradeItem, m_scrollView.contantsParent.transform).GetComponent<ItemTradeContantsView>();
                    m_items.Add(item);
                }
                m_items[i].gameObject.SetActive(true);

                // Remaining trades, the deadline and the feature and owned flags come from the
                // product and its shop entry.
                m_items[i].Setup(i, itemArray[i].type_enum, itemArray[i].master_id, itemArray[i].quantity, bannerItem.currency_item_image_path, itemArray[i].GetTradeNum(), bannerItem.finished_at, itemArray[i].need_point, itemArray[i].IsFeatureItem(), itemArray[i].IsUserOwnedItem(), onTradeAction);
            }

            for (int i = itemArray.Length; i < m_items.Count; i++)
            {
                m_items[i].gameObject.SetActive(false);
            }
        }

        public void SetScrollViewActive(bool isActive)
        {
            m_scrollView.gameObject.SetActive(isActive);
        }

        public void MoveTopScroll()
        {
            if (m_scrollView != null)
            {
                m_scrollView.MoveTopScroll();
            }
        }

        public void ScrollEnaible(bool active)
        {
            if (m_scrollView != null)
            {
                m_scrollView.ScrollEnaible(active);
            }
        }

        public void UpdateView(int index, int tradeNum, long tradeTerm, bool isOnlySoldOut, int prossessionPoint)
        {
            // Indexes beyond the pool are ignored. Hidden pooled rows past the current list still
            // fall inside the pool, so they accept updates.
            if (index >= m_items.Count)
            {
                return;
            }

            m_items[index].UpdateTradeNum(tradeNum, tradeTerm, isOnlySoldOut);

            m_scrollView.UpdateProssessionPoint(prossessionPoint);
        }
    }
}
