/*
 * Rebuilds a shop item list from server production data. Existing nodes are destroyed, then each
 * entry becomes a ShopItemWindow.OneItemData that holds the price, name, description, icon name, a
 * set-item flag and an optional remaining-time string. Each one is passed to AddItem along with
 * the buy and detail callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

public class ShopCatalogScroll : MonoBehaviour
{
    [SerializeField]
    private List<ShopItemNode> m_ShopItemList;
    [SerializeField]
    private ShopItemNode m_tempShopItemItem = null;
    [SerializeField]
    private Transform m_ContentRoot = null;

    [ContextMenu("AddItemTest")]
    public void SetItemList(ShopProductionData[] serverData, Action<ShopItemWindow.OneItemData> buyCB, Action<ShopItemWindow.OneItemData> detailCB)
    {
        // Each old node's GameObject is destroyed before the list is cleared.
        if (m_ShopItemList.Count > 0)
        {
            foreach (var item in m_ShopItemList)
            {
                Destroy(item.gameObject);
            }
            m_ShopItemList.Clear();
        }

        foreach (var item in serverData)
        {
            ShopItemWindow.OneItemData newItem = new ShopItemWindow.OneItemData();
            {
                newItem.m_Price = item.price;
                // A fixed value, not taken from the server data.
                newItem.m_HaveCount = 100;
                newItem.m_ItemName = item.name;
                newItem.m_Detail = item.description;
                newItem.m_ImageName = item.icon_name;
                // Any positive second detail id marks the entry as a set item.
                if(item.product_detail_id2 > 0)
                {
                    newItem.m_bSetItem = true;

                }
                else
                {
                    newItem.m_bSetItem = false;
                }

                newItem.m_TimeStr = string.Empty;
                // Only entries that open before they close get a remaining-time string; all others
                // keep it empty.
                if (item.Open_At_Date < item.Closed_At_Date)
                {
                    newItem.m_TimeStr = GetLeftTime(item.Closed_At_Date);
                }

                AddItem(newItem,buyCB,detailCB);
            }
        }

    }

    /// <summary>
    /// ノードを生成してリストに追加
    /// </summary>
    /// <param name="itemData"></param>
    private void AddItem(ShopItemWindow.OneItemData itemData, Action<ShopItemWindow.OneItemData> buyCB, Action<ShopItemWindow.OneItemData> detailCB)
    {
        if (m_ShopItemList == null)
        {
            m_ShopItemList = new List<ShopItemNode>();
        }
    }

    /// <summary>
    /// Measures from local DateTime.Now. One day or more gives TotalDays, which can be fractional
    /// (36 hours gives 1.5), and a positive span under a day gives TotalHours, also fractional. A
    /// span of zero or less reaches the third branch and returns the end time as a clock time with
    /// seconds written as 59 and an AM/PM marker.
    /// </summary>
    string GetLeftTime(DateTime endDateTime)
    {
        DateTime todayDate = DateTime.Now;
        TimeSpan span = endDateTime - todayDate;

        if (span.TotalDays >= 1)
        {
            return "あと" + span.TotalDays + "日";
        }
        else if (span.TotalHours > 0)
        {
            return "あと" + span.TotalHours + "時間";
        }
        else if (span.TotalMinutes < 3)
        {
            return endDateTime.ToString("hh:mm:59 tt", System.Globalization.DateTimeFormatInfo.InvariantInfo);
        }

        return "あと1時間";
    }
}
