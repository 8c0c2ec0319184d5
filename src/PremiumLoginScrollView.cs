/*
 * Builds the premium login bonus list as a dynamic scroll view, instantiating one PremiumLoginNode
 * per detail record held in ServerDataPool. Each InitializeList clears old rows and fills
 * itemList, then refreshes the content height and locks scrolling to the isVertical axis. The
 * overload that takes a gacha pass puts a purchase-time row first.
 */
using CommonLib.UI.UGUILibrary;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレミアムログインスクロールビュー
/// </summary>
public class PremiumLoginScrollView : DynamicScrollView {

    #region 初期化

    /// <summary>
    /// 配列方向を変えるときなどで必要
    /// </summary>
    public override void InitializeList()
    {
        // Old rows are cleared and itemList replaced, so repeated calls do not stack rows.
        ClearOldElements();
        itemList = new List<ScrollItem>();

        PremiumLoginBonusesDetailsMasterData[] loginList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.PremiumLoginBonusesDetailsMasterData).GetDataAll<PremiumLoginBonusesDetailsMasterData>();

        // A null or empty detail array still falls through to the refresh below, leaving an empty
        // list.
        if(loginList != null && loginList.Length > 0)
        {
            foreach (PremiumLoginBonusesDetailsMasterData detail in loginList)
            {
                ScrollItem item = InitializeNewItem("Item");

                PremiumLoginNode node = item.GetComponent<PremiumLoginNode>();

                // Detail rows never read the gacha pass, so null is passed.
                node.Init(detail, null);

                itemList.Add(item);
            }
        }

        // Runs after all rows are added, so the content height covers every row.
        RefreshListAndContenHeight();
        scrollRect.vertical = isVertical;
        scrollRect.horizontal = !isVertical;
    }

    public void InitializeList(ShopGachaPassportData gachaPass)
    {
        ClearOldElements();
        itemList = new List<ScrollItem>();

        ScrollItem item = InitializeNewItem("Item");
        PremiumLoginNode node = item.GetComponent<PremiumLoginNode>();
        // Null data makes this first node render the purchase-time row from gachaPass.
        node.Init(null, gachaPass);
        itemList.Add(node);

        PremiumLoginBonusesDetailsMasterData[] loginList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.PremiumLoginBonusesDetailsMasterData).GetDataAll<PremiumLoginBonusesDetailsMasterData>();

        if(loginList != null && loginList.Length > 0)
        {
            foreach (PremiumLoginBonusesDetailsMasterData detail in loginList)
            {
                ScrollItem detailItem = InitializeNewItem("Item");
                PremiumLoginNode detailNode = detailItem.GetComponent<PremiumLoginNode>();
                detailNode.Init(detail, gachaPass);
                itemList.Add(detailItem);
            }
        }

        RefreshListAndContenHeight();
        scrollRect.vertical = isVertical;
        scrollRect.horizontal = !isVertical;
    }

    #endregion

}
