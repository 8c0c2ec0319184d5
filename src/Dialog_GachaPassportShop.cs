/*
 * Lists gacha passes in a scrollable shop and routes taps on them to purchase or notice dialogs.
 * The parameterless Open fetches shop information from the server behind a connecting indicator,
 * then reads the passes from the data pool; the other Open takes a ready array. Both routes bind
 * BuyPass as the tap handler, wire the close and help buttons, and finish with Init.
 */
using System.Collections;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_GachaPassportShop : DialogBase
{
    [SerializeField] private ShopItemScrollView m_scrollView;
    [SerializeField] private Button m_closeButton;
    [SerializeField] private Button m_helpButton;

    [SerializeField] private ObjectBackEventOption m_backKeyOption;

    List<string> m_productIdList = new List<string>();

    private void Start()
    {
    }

    public void Open()
    {
        StartCoroutine(Load());
    }

    public void Open(ShopGachaPassportData[] dataList)
    {
        m_scrollView.InitializeList(dataList, BuyPass);
        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));
        m_helpButton.onClick.AddListener(() => ScrambleDialogUtil.ShowDialog_HelpGachaPath());
        m_backKeyOption.onTapBack.AddListener(() => OnClose(m_closeButton.gameObject));
        Init();
    }

    /// <summary>
    /// A missing or empty pass list leaves the scroll view uninitialized, but the buttons are still
    /// wired and Init still runs.
    /// </summary>
    private IEnumerator Load()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetShopInformation();
        Menu_NowLoading.Instance.Deactive_Connecting();

        var passDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPassData)
            .GetDataAll<ShopGachaPassportData>();
        if (passDataList != null && passDataList.Length > 0)
            m_scrollView.InitializeList(passDataList, BuyPass);
        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));
        m_helpButton.onClick.AddListener(() => ScrambleDialogUtil.ShowDialog_HelpGachaPath());
        Init();
    }

    /// <summary>
    /// A pass that is not yet bought and is priced in stones goes to the confirmation when the
    /// stone balance covers node.price; otherwise the shortage dialog opens. Either dialog closes
    /// the shop when it completes. An already bought pass shows a notice with the node's remaining
    /// sale count.
    /// </summary>
    private void BuyPass(ShopGachaPassportData data, ShopGachaPassportNode node)
    {
        var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        int haveStone = userData.vermillion_stone;
        if (!node.isBuy)
        {
            if (ShopCommonData.IsStone(data.currency_type))
            {
                if (haveStone >= node.price)
                {
                    ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(data, haveStone,
                        () => OnClose(m_closeButton.gameObject));
                }
                else
                {
                    ScrambleDialogUtil.ShowDialog_NotEnoughStone(data.name, haveStone, false,
                        () => OnClose(m_closeButton.gameObject));
                }
            }
        }
        else
        {
            ScrambleDialogUtil.ShowDialog_NotBuyGachaPath(node.saleRemainCount);
        }
    }
}
