/*
 * Shows the gold shop, a scroll list of gold packages bought with stones, loaded either by a
 * server fetch or from a supplied array. Opening by either route clears the gold "new" badge and
 * its item list in device storage and saves the change. Tapping a package runs BuyGold, which
 * checks sale availability, the gold holding cap and the stone balance before showing the shared
 * confirmation. That confirmation's completion runs the caller's callback and then closes the
 * shop.
 */
using System;
using System.Collections;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_GoldShop : DialogBase
{
    [SerializeField] private Button m_closeButton;
    [SerializeField] private ShopItemScrollView m_scrollView;
    /// <summary>
    /// Shown when a package would push held gold past the gold_max cap; the text can be changed on
    /// the component.
    /// </summary>
    [SerializeField] private string m_HaveLimitMessage = "ゴールドの所持数が\n上限に達しております。";
    private Action m_buyCallBack;

    private void Start()
    {
    }

    public void Open(Action buyCallBack = null)
    {
        m_buyCallBack = buyCallBack;
        StartCoroutine(LoadGoldData());
    }

    public void Open(ShopGoldData[] goldDataList, Action buyCallBack = null)
    {
        m_buyCallBack = buyCallBack;
        m_scrollView.InitializeList(goldDataList, BuyGold);
        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));

        //新商品リストを削除
        DeviceManager.shopBadgeData.m_isGoldBadge = false;
        DeviceManager.shopBadgeData.m_goldNewList = null;
        DeviceManager.SaveShopBadgeData();

        Init();
    }

    private IEnumerator LoadGoldData()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetShopInformation();
        Menu_NowLoading.Instance.Deactive_Connecting();
        var goldDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopGoldData)
            .GetDataAll<ShopGoldData>();
        if (goldDataList != null && goldDataList.Length > 0)
            m_scrollView.InitializeList(goldDataList, BuyGold);
        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));

        //新商品リストを削除
        DeviceManager.shopBadgeData.m_isGoldBadge = false;
        DeviceManager.shopBadgeData.m_goldNewList = null;
        DeviceManager.SaveShopBadgeData();

        Init();
    }

    /// 購入処理
    private void BuyGold(ShopGoldData data, ShopGoldNode node)
    {
        // Reads the gold cap from the constant master each time a package is tapped.
        var serverDataPool = ServerDataPool.Instance;
        ConstantMasterData cm = null;
        cm = serverDataPool.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("gold_max") as
            ConstantMasterData;
        int limit = int.Parse(cm.value);
        var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        int haveStone = userData.vermillion_stone;
        // Nodes flagged isCompensationStone are checked against pay_vermillion_stone instead of
        // vermillion_stone, and the flag is passed on to the shortage dialog.
        if (node.isCompensationStone)
        {
            haveStone = userData.pay_vermillion_stone;
        }

        int haveGold = userData.gold;

        // A sale package that cannot be bought only fires the node's own event and skips every
        // other check.
        if (node.isSale && node.isBuy == false)
        {
            node.OnNotBuyEvent();
            return;
        }

        // Base and extra gold both count toward the cap; e.g. with cap 1,000,000 and 990,000 held,
        // a package of 10,000 plus 500 extra gives 1,000,500, so the limit message appears.
        if (haveGold + data.golds + data.extra_golds <= limit)
        {
            if (data.stone_price <= haveStone)
            {
                // The caller's callback runs before OnClose, so callers are notified while the
                // shop is still open.
                ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(data, haveStone, haveGold, () =>
                {
                    if (m_buyCallBack != null)
                    {
                        m_buyCallBack();
                    }

                    OnClose(m_closeButton.gameObject);
                });
            }
            else
            {
                ScrambleDialogUtil.ShowDialog_NotEnoughStone(data.name, haveStone, node.isCompensationStone,
                    () => OnClose(m_closeButton.gameObject));
            }
        }
        else
        {
            ScrambleDialogUtil.ShowDialog_ItemBuyFailed(m_HaveLimitMessage);
        }
    }
}
