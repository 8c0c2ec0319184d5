/*
 * Holds tab-based exchange data built in code: OnInit creates two tabs, selects the first and
 * fills each with an ItemTradeInfo of banner items and trade items. ItemTradeBannerItem and
 * ItemTradeItem are plain data holders, and ItemTradeItem turns int.MaxValue for its count or term
 * into null. OnInit must run before tradeInfos or tradeInfo are read, because it creates the
 * array.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scramble.Game.ItemTrade
{
    public class ItemTradeModel
    {
        #region properties

        public int tabNum
        {
            get { return m_tabNum; }
        }

        public int tabIndex
        {
            get { return m_tabIndex; }
        }

        public ItemTradeInfo[] tradeInfos
        {
            get { return m_tradeInfos; }
        }

        /// <summary>
        /// Entry for the selected tab, indexed by m_tabIndex, which OnInit sets to 0.
        /// </summary>
        public ItemTradeInfo tradeInfo
        {
            get { return m_tradeInfos[m_tabIndex]; }
        }

        #endregion

        #region privates

        private int m_tabNum;
        private int m_tabIndex;

        private ItemTradeInfo[] m_tradeInfos;

        #endregion

        public void OnInit()
        {
            // Tab count fixed at 2 with the first tab selected; the array length follows this
            // count.
            this.m_tabNum = 2; 
            this.m_tabIndex = 0; 

            m_tradeInfos = new ItemTradeInfo[m_tabNum];

            for (int i = 0; i < m_tradeInfos.Length; i++)
            {
                var bannerItems = TestbannerItems(i);
                var tradeItems = TestItems(i);
                var tradeInfo = new ItemTradeInfo(bannerItems, tradeItems);
                m_tradeInfos[i] = tradeInfo;
            }
        }

        /// <summary>
        /// Only tab 1 gets banners: three entries named from a fixed prefix plus 0 to 2, each with
        /// term int.MaxValue and 100 needed points. Any other tab gets an empty list.
        /// </summary>
        private List<ItemTradeBannerItem> TestbannerItems(int index)
        {
            var list = new List<ItemTradeBannerItem>();

            if (index == 1)
            {
                for (int i = 0; i < 3; i++)
                {
                    list.Add(new ItemTradeBannerItem("hoge"+ i.ToString(), int.MaxValue, string.Empty, string.Empty, 100));
                }
            }

            return list;
        }

        /// <summary>
        /// Every tab gets the same five items, each with count 50 and term int.MaxValue (stored as
        /// null). Their points are 200 times the position: 0, 200, 400, 600 and 800.
        /// </summary>
        private List<ItemTradeItem> TestItems(int index)
        {
            var list = new List<ItemTradeItem>();

            for (int i = 0; i < 5; i++)
            {
                list.Add(new ItemTradeItem(string.Empty, "fuga" + i.ToString(), 50, int.MaxValue, 200 * i));
            }

            return list;
        }
    }

    /// <summary>
    /// Because this is a struct, copies share the same two list references rather than copies of
    /// the lists.
    /// </summary>
    public struct ItemTradeInfo
    {
        public List<ItemTradeBannerItem> bannerItems;
        public List<ItemTradeItem> tradeItems;

        public ItemTradeInfo(List<ItemTradeBannerItem> bannerItems, List<ItemTradeItem> tradeItems)
        {
            this.bannerItems = bannerItems;
            this.tradeItems = tradeItems;
        }
    }

    public class ItemTradeBannerItem
    {
        public string itemName;
        public int tradeTerm;

        public int needPoint;
        public string itemNameImage;
        public string bannerImage;

        public ItemTradeBannerItem(string itemName, int tradeTerm, string itemNameImage, string bannerImage, int needPoint)
        {
            this.itemName = itemName;
            this.itemNameImage = itemNameImage;
            this.tradeTerm = tradeTerm;
            this.bannerImage = bannerImage;
            this.needPoint = needPoint;
        }
    }

    public class ItemTradeItem
    {
        public string itemImage;
        public string itemName;
        /// <summary>
        /// Null stands for an int.MaxValue input; the private setters leave that choice to the
        /// constructor.
        /// </summary>
        public int? itemTradeNum { get; private set; }
        public int? itemTradeTerm { get; private set; }
        public int itemTradePoint { get; private set; }

        public ItemTradeItem(string itemImage, string itemName, int itemTradeNum, int itemTradeTerm, int itemTradePoint) 
        {
            this.itemImage = itemImage;
            this.itemName = itemName;

            // int.MaxValue maps to null; every other value, including negatives, is stored as is.
            if (itemTradeNum == int.MaxValue)
            {
                this.itemTradeNum = null;
            }
            else
            {
                this.itemTradeNum = itemTradeNum;
            }

            if (itemTradeTerm == int.MaxValue)
            {
                this.itemTradeTerm = null;
            }
            else
            {
                this.itemTradeTerm = itemTradeTerm;
            }

            this.itemTradePoint = itemTradePoint;
        }
    }
}
