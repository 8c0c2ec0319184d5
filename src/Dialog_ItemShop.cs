/*
 * Lists shop items, and optionally gacha passports, and gates each purchase before handing off to
 * confirmation dialogs. Opening either loads shop and held-item data itself through LoadShopData,
 * or takes lists from the caller and only fetches held items through GetItemDataList. Both paths
 * copy held quantities into m_haveItemCountList, which BuyItem searches and extends. BuyItem picks
 * which balance to compare, then checks sale state, price and stack limit before showing a
 * confirmation, failure or not-enough-stone dialog. BuyPass does the same for passports with a
 * purchase-limit check. Init runs only after the server requests finish.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Scene;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Device;

public class Dialog_ItemShop : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    private Button m_closeButton = null;

    [SerializeField]
    private ShopItemScrollView m_scrollView = null;

    /// <summary>
    /// Raw held-item records read from the server pool; their ids and quantities are copied into
    /// m_haveItemCountList.
    /// </summary>
    private UserItemData[] m_userItemDataList = null;

    private Action m_buyCallBack = null;

    /// <summary>
    /// Mutable id and quantity pair, so BuyItem can append zero-count entries for items not yet
    /// held.
    /// </summary>
    private class ItemData
    {
        public int id;
        public int count;
    }

    // 持ち物に配置過ぎる商品に対してのメッセージ
    [SerializeField]
    private string m_HaveLimitMessage = "の所持数が\n上限に達しています。";

    /// <summary>
    /// Held quantity per item id, filled after the item request and searched by BuyItem; entries
    /// are appended and never removed here.
    /// </summary>
    private System.Collections.Generic.List<ItemData> m_haveItemCountList = new System.Collections.Generic.List<ItemData>();


    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    ///  開いたときの処理
    /// </summary>
    public void Open()
    {
        StartCoroutine(LoadShopData());
    }

    /// <summary>
    /// ガチャパス未実装時のデータ
    /// </summary>
    public void Open(ShopItemData[] itemList, Action buyCallBack = null)
    {
        // Kept for the confirmation callback in BuyItem; BuyPass does not invoke it.
        m_buyCallBack = buyCallBack;

        m_scrollView.InitializeList(itemList, BuyItem);

        StartCoroutine(GetItemDataList());
    }

    public void Open(ShopItemData[] itemList, ShopGachaPassportData[] passList, Action buyCallBack = null)
    {
        m_buyCallBack = buyCallBack;

        m_scrollView.InitializeList(itemList, passList, BuyItem, BuyPass);

        StartCoroutine(GetItemDataList());
    }

    /// <summary>
    /// アイテムの所持状況が取得されていない場合に使用(衝突防止用)
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetItemDataList()
    {
        Menu_NowLoading.Instance.Setup_Connecting();

        yield return Apis.Api_GetItem();

        Menu_NowLoading.Instance.Deactive_Connecting(true);

        // Read after Api_GetItem has been awaited, so the copy reflects that request.
        m_userItemDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

        if (m_userItemDataList != null && m_userItemDataList.Length != 0)
        {
            foreach (UserItemData data in m_userItemDataList)
            {
                ItemData _itemData = new ItemData();
                _itemData.id = data.item_id;
                _itemData.count = data.quantity;

                m_haveItemCountList.Add(_itemData);
            }
        }

        m_closeButton.onClick.AddListener(() =>
        {
            this.OnClose(m_closeButton.gameObject);
        });

        // 新商品数を初期化する
        DeviceManager.shopBadgeData.m_isItemBadge = false;
        DeviceManager.shopBadgeData.m_itemNewList = null;
        DeviceManager.SaveShopBadgeData();

        Init();
    }

    private IEnumerator LoadShopData()
    {
        Menu_NowLoading.Instance.Setup_Connecting();

        yield return Apis.Api_GetShopInformation();

        yield return Apis.Api_GetItem();

        Menu_NowLoading.Instance.Deactive_Connecting(true);

        ShopItemData[] itemDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopItemData).GetDataAll<ShopItemData>();

        m_userItemDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

        if (m_userItemDataList != null && m_userItemDataList.Length != 0)
        {
            foreach (UserItemData data in m_userItemDataList)
            {
                ItemData _itemData = new ItemData();
                _itemData.id = data.item_id;
                _itemData.count = data.quantity; 

                m_haveItemCountList.Add(_itemData);
            }
        }

        // With a null or empty shop list the scroll view is left uninitialized.
        if (itemDataList != null && itemDataList.Length != 0)
        {
            m_scrollView.InitializeList(itemDataList, BuyItem);
        }

        m_closeButton.onClick.AddListener(() =>
        {
            this.OnClose(m_closeButton.gameObject);
        });

        Init();
    }

    /// <summary>
    /// 商品を購入する処理
    /// </summary>
    /// <param name="data"></param>
    /// <param name="node"></param>
    private void BuyItem(ShopItemData data, ShopItemNode node)
    {
        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

        // The balance starts as the vermillion stone count, and currency_type 2 switches it to
        // gold. A compensation-stone node overrides either choice with pay_vermillion_stone,
        // because that check comes last.
        int useStoneCount = userData.vermillion_stone;

        // 0 = 皇石でしか購入しないが一応の処理
        if (data.currency_type == 2)
        {
            useStoneCount = userData.gold;
        }

        if (node.isCompensationStone)
        {
            useStoneCount = userData.pay_vermillion_stone;
        }

        // 持ち物の配列番号
        int _itemListNum = 0;

        // _itemListNumにｉｄが同じ配列番号が入る
        foreach (var item in m_haveItemCountList)
        {
            if (data.item_id == item.id)
            {
                break;
            }
            _itemListNum++;
        }

        // 持っていた数とIdによって初期化する
        if (_itemListNum == m_haveItemCountList.Count)
        {
            ItemData _itemData = new ItemData();
            _itemData.id = data.item_id;
            _itemData.count = 0;
            _itemListNum = m_haveItemCountList.Count;
            m_haveItemCountList.Add(_itemData);
        }

        // 販売期間切れの場合
        if (node.isSale && node.isBuy == !true)
        {
            node.OnNotBuyEvent();
            return;
        }

        // 必要素材が足りているかどうか
        if (data.stone_price <= useStoneCount)
        {
            //購入個数に制限が有る時
            int _max_stackCount = 99;

            ItemMasterData itemMaster = ItemMasterData.GetMaster(data.item_id);

            // アイテムマスターから最大スタック数を取得
            if (itemMaster != null)
            {
                _max_stackCount = itemMaster.max_stack;
            }

            // Held count plus the bundle size must stay within the cap. With a cap of 99 and 95
            // held, a bundle of 4 passes (99) while a bundle of 5 fails (100) with the limit
            // message.
            if (m_haveItemCountList[_itemListNum].count + data.item_count <= _max_stackCount)
            {
                // 本当に購入するかどうか
                ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(data, useStoneCount, m_haveItemCountList[_itemListNum].count, () =>
                {
                    // On completion the caller's buy callback runs first, then the shop closes.
                    if (m_buyCallBack != null) { m_buyCallBack(); }

                    this.OnClose(m_closeButton.gameObject);
                });
            }
            else
            {
                ScrambleDialogUtil.ShowDialog_ItemBuyFailed(data.name + m_HaveLimitMessage, null);
            }
        }
        else
        {
            // Closing from the not-enough-stone dialog also closes the shop.
            ScrambleDialogUtil.ShowDialog_NotEnoughStone(data.name, useStoneCount, node.isCompensationStone, () =>
            {
                this.OnClose(m_closeButton.gameObject);
            });
        }
    }

    private void BuyPass(ShopGachaPassportData data, ShopGachaPassportNode node)
    {
        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

        // Passports are always checked against the vermillion stone balance, compared with
        // node.price.
        int useStoneCount = userData.vermillion_stone;

        // 購入回数制限を超えていない場合
        if (!node.isBuy)
        {
            if (useStoneCount >= node.price)
            {
                ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(data, useStoneCount, () =>
                {
                    this.OnClose(m_closeButton.gameObject);
                });
            }
            else
            {
                ScrambleDialogUtil.ShowDialog_NotEnoughStone(data.name, useStoneCount, node.isCompensationStone, () =>
                {
                    this.OnClose(m_closeButton.gameObject);
                });
            }
        }
        else
        {
            // When node.isBuy is set, the limit dialog is shown with node.saleRemainCount instead
            // of any price check.
            ScrambleDialogUtil.ShowDialog_NotBuyGachaPath(node.saleRemainCount);
        }
    }
}
