/*
 * Shows the premium shop dialog, listing gacha passes and items whose prices, store product ids
 * and stone amounts come from matching stone shop records. Open(ShopPremiumData, ...) builds both
 * lists, gives them to the scroll view with BuyItem and BuyPass as tap handlers, and clears the
 * saved premium badge. Passes go to the appeal dialog, after a stone cap check for money passes.
 * Items are paid from an in-game balance, or bought in the store via CheckBirthDayData,
 * BuyItem(data), BuyItemResult and OnBuySuccess. Unlike the pack dialog, Close itself invokes the
 * buy callback, so every close through Close notifies the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Lib.UGUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショッププレミアムダイアログ.
/// </summary>
public class Dialog_PremiumShop : DialogBase
{
    #region public

    /// <summary>
    /// 開く.
    /// </summary>
	public void Open( ShopGachaPassportData[] passList, System.Action buyCallBack = null )
    {

    }
    public void Open(ShopPremiumData data, System.Action buyCallBack = null)
    {
        List<ShopGachaPassportData> passList = new List<ShopGachaPassportData>();
        m_stoneDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();
        // For each pass, the fields are reset to 0 or empty on every stone record visited, then
        // set from the first record with shop_type 1 and a shop_id equal to the pass id, where the
        // loop breaks. An unmatched pass ends with yen 0, no product id and no stones. If
        // m_stoneDataList is empty, the inner loop never runs and the pass keeps its incoming
        // values.
        foreach (var d in data.passes)
        {
            foreach (var s in m_stoneDataList)
            {
                d.yen = 0;
                d.getStoneCount = 0;
                d.productId = string.Empty;
                if (s.shop_type == 1 && d.id == s.shop_id)
                {
                    d.getStoneCount = s.quantity;
                    d.productId = s.product_id;
                    d.yen = s.yen;
                    d.isShowStoneIcon = s.is_show;
                    break;
                }
            }
            passList.Add(d);
        }

        List<ShopItemData> itemList = new List<ShopItemData>();
        // Items match stone records of shop_type 3 in the same way, and getStoneCount is reset for
        // each record. A product id already on the item is kept; only an empty one is filled from
        // the record.
        foreach (var d in data.items)
        {
            foreach (var s in m_stoneDataList) {
                d.getStoneCount = 0;
                if (s.shop_type == 3 && d.id == s.shop_id)
                {
                    d.getStoneCount = s.quantity;
                    d.isShowStoneIcon = s.is_show;
                    if (string.IsNullOrEmpty(d.product_Id))
                    {
                        d.product_Id = s.product_id;
                    }
                    break;
                }
            }
            itemList.Add(d);
        }

        // Close replaces any earlier back-button handlers.
        BackEventOptionBase.onTapBack.RemoveAllListeners();
        BackEventOptionBase.onTapBack.AddListener(Close);
        m_closeButton.onClick.AddListener(Close);
        m_commercialtransactionsButton.onClick.AddListener(ShowCommercialTransactions);
        m_fundsettlementButton.onClick.AddListener(ShowFundSettlement);

        m_buyCallBack = buyCallBack;
        m_scrollView.InitializeList(itemList.ToArray(), passList.ToArray(), BuyItem, BuyPass);

        // Opening the dialog counts as viewing it: the premium badge flag and new-item list are
        // cleared and saved before Init.
        DeviceManager.shopBadgeData.m_isPremiumBadge = false;
        DeviceManager.shopBadgeData.m_premiumNewList = null;
        DeviceManager.SaveShopBadgeData();
        Init();
    }
    #endregion

    #region not public

    [SerializeField]
    private Button             m_closeButton;
    [SerializeField]
    private Button             m_fundsettlementButton;         // 資金決済法へ誘導
    [SerializeField]
    private Button             m_commercialtransactionsButton; // 特定商取引へ誘導

    [SerializeField]
    private ShopItemScrollView m_scrollView;

    [SerializeField]
    private bool m_isStoneBuy;

    /// <summary>
    /// 石達：上限到達しておりますメッセージ.
    /// </summary>
    [SerializeField]
    private string m_HaveLimitMessage = "皇石の所持数が\n上限に達しております。";

    private System.Action m_buyCallBack;
    /// <summary>
    /// Stone shop records loaded in Open. BuyPass and BuyItem(data) read every non-null product id
    /// from here.
    /// </summary>
    private ShopStoneData[] m_stoneDataList;
    /// <summary>
    /// While true, Close returns before invoking the buy callback or closing.
    /// </summary>
    private bool m_isOpenWebView;      // WebViewを開いているか

    /// <summary>
    /// 開始.
    /// </summary>
	private void Start()
    {

    }

    /// <summary>
	/// 購入
	/// </summary>
	private void BuyPass(ShopGachaPassportData data, ShopGachaPassportNode node)
    {
        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        int haveCount = userData.vermillion_stone;

        if (node.isCompensationStone) haveCount = userData.pay_vermillion_stone;

        //プロダクトID登録
        List<string> consumableList = new List<string>();

        // The product id list is built before the branch because both branches pass it to the
        // appeal dialog.
        for (int i = 0; i < m_stoneDataList.Length; i++)
        {
            if (m_stoneDataList[i] != null)
            {
                consumableList.Add(m_stoneDataList[i].product_id);
            }
        }

        // Non-money passes go straight to the appeal dialog. Money passes first run the cap check
        // on the pass's getStoneCount alone.
        if (!node.isMoney)
        {
            // The appeal dialog receives Close as its callback, so finishing there also invokes
            // the buy callback through Close.
            ScrambleDialogUtil.ShowDialog_AppealShop(data, node, consumableList.ToArray(), Close);
        }
        else
        {
            // ショップ購入時の上限到達判定
            if (data.isShowStoneIcon && CheckLimitOverStone(data.getStoneCount))
            {
                return;
            }

            ScrambleDialogUtil.ShowDialog_AppealShop(data, node, consumableList.ToArray(), Close);
        }
    }

    /// <summary>
    /// 購入
    /// </summary>
	private void BuyItem(ShopItemData data, ShopItemNode node)
    {
        // Both branches first stop a sale item that cannot be bought, raising its not-buy event
        // instead.
        if (node.isMoney) // 現金購入
        {
            if (node.isSale && !node.isBuy)
            {
                node.OnNotBuyEvent();
                return;
            }

            // ショップ購入時の上限到達判定
            if ( data.isShowStoneIcon && CheckLimitOverStone(data.getStoneCount))
            {
                return;
            }

            // Money items reach the store only through the birthday check's callback.
            CheckBirthDayData(data);
        }
        else
        {
            if (node.isSale && !node.isBuy)
            {
                node.OnNotBuyEvent();
                return;
            }
            UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

            // The balance is chosen as in the pack dialog: vermillion_stone, gold for
            // currency_type 2, or pay_vermillion_stone for compensation stone, with the last test
            // winning.
            int haveCount = userData.vermillion_stone;
            if (data.currency_type == 2) haveCount = userData.gold;
            if (node.isCompensationStone) haveCount = userData.pay_vermillion_stone;
            int haveItem = 0;

            // haveItem is the quantity of the first user item with the same item_id, or 0 if none
            // is owned. It is passed to the confirmation dialog.
            UserItemData[] userItems = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
            foreach (var item in userItems)
            {
                if (data.item_id == item.item_id)
                {
                    haveItem = item.quantity;
                    break;
                }
            }

            //石が足りているか判定
            if (haveCount >= node.price)
            {
                // An equal balance is enough, e.g. price 100 with haveCount 100. The confirmation
                // callback closes through OnClose directly, so the buy callback in Close is not
                // invoked on this path.
                ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(data, haveCount, haveItem, () =>
                {
                    OnClose(m_closeButton.gameObject);
                });
            }
            else
            {
                // The not-enough dialog also closes through OnClose, which skips the buy callback.
                ScrambleDialogUtil.ShowDialog_NotEnoughStone(data.name, haveCount, node.isCompensationStone, () =>
                {
                    OnClose(m_closeButton.gameObject);
                });
            }
        }
    }

    /// <summary>
    /// 獲得皇石が上限を超えるか確認.
    /// </summary>
	private bool CheckLimitOverStone(int getStone)
    {
        // Only the amount passed in is counted, with no detail bonuses. Example: holding 9,950
        // with getStone 60 and a max of 10,000 gives 10,010, so the failure dialog shows and true
        // stops the purchase. getStone 50 reaches exactly 10,000 and passes.
        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        int haveCount = userData.vermillion_stone;

        // マスタデータから持てる上限石値を参照
        var consData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("vermillion_stone_max") as ConstantMasterData;
        // int.Parse throws if the constant's value is not integer text.
        int maxStone = int.Parse(consData.value);

        if (haveCount + getStone > maxStone)
        {
            ScrambleDialogUtil.ShowDialog_ItemBuyFailed(m_HaveLimitMessage, null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 誕生日チェック処理.
    /// </summary>
    private void CheckBirthDayData(ShopItemData data)
    {
        // Both branches end in BuyItem(data). An unregistered birthday only adds the age
        // verification dialog first.
        DeviceManager.CheckBirthDayData((isRegistration) =>
        {
            if (isRegistration)
            {
                //誕生日が登録されていた場合は
                BuyItem(data);
            }
            else
            {
                ScrambleDialogUtil.ShowDialog_AgeVerification(() =>
                {
                    BuyItem(data);
                });
            }
        });
    }

    /// <summary>
    /// 購入処理.
    /// </summary>
    private void BuyItem(ShopItemData data)
    {
        //プロダクトID登録
        List<string> consumableList = new List<string>();

        // Collects every non-null stone record's product id. If m_stoneDataList is null, reading
        // Length throws.
        for (int i = 0; i < m_stoneDataList.Length; i++)
        {
            if (m_stoneDataList[i] != null)
            {
                consumableList.Add(m_stoneDataList[i].product_id);
            }
        }

        Menu_NowLoading.Instance.Setup_Connecting();

        PurchaseManager purchaseManager = new PurchaseManager();
        // A new manager is created for each purchase. The store product is the item's product_Id,
        // which Open fills in when the item had none.
        purchaseManager.InitializePurchase(this);
        // 購入
        purchaseManager.Purchase(data.product_Id, consumableList.ToArray(), (_r) =>
        {
            // The overlay shown above is hidden at the start of BuyItemResult.
            StartCoroutine(BuyItemResult(data, _r));
        });
    }

    /// <summary>
    /// 購入結果.
    /// </summary>
    private IEnumerator BuyItemResult(ShopItemData data, PurchaseManager.PURCHASE_RESULT result)
    {
        Menu_NowLoading.Instance.Deactive_Connecting();

        // Unlike the pack dialog, no analytics event is recorded here. Results other than SUCCESS
        // and RESTORED queue the result dialog for after the close and call Close, which also
        // invokes the buy callback.
        if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS)
        {
            // success
            yield return OnBuySuccess(data, result);
        }
        else if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
        {
            ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id, () =>
            {
                StartCoroutine(OnBuySuccess(data, result));
            });
        }
        else
        {
            // Assigned before Close so the result dialog is in place when the close completes.
            OnCloseCompleteCallback = () =>
            {
                ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id);
            };

            Close();
        }
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void Close()
    {
        // The web view guard returns before the buy callback, so a blocked close does not notify
        // the caller.
        if (m_isOpenWebView)
        {
            return;
        }

        // Every close that passes through here invokes the buy callback, including a plain close
        // button or back tap.
        if (m_buyCallBack != null)
        {
            m_buyCallBack.Invoke();
        }

        if (m_closeButton != null && m_closeButton.gameObject != null)
        {
            OnClose(m_closeButton.gameObject);
        }
    }

    /// <summary>
    /// 購入成功.
    /// </summary>
	private IEnumerator OnBuySuccess(ShopItemData data, PurchaseManager.PURCHASE_RESULT result)
    {
        // 石が増えるエフェクトを再生
        if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS && data.isShowStoneIcon)
        {
            // The stone effect is queued only for a SUCCESS with the stone icon flag, using the
            // getStoneCount set in Open.
            OnCloseCompleteCallback = () =>
            {
                Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.STONE, Vector2.zero, data.getStoneCount);
            };

        }

        Menu_NowLoading.Instance.Setup_Connecting();

        // Refreshes the shop information after the purchase, before any reload and before closing.
        yield return Apis.Api_GetShopInformation();

        Menu_NowLoading.Instance.Deactive_Connecting();

        // キャンセル処理中は通常のレスポンスが返ってくるのでRESTOREDの判定を付け加える
        if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
        {
            // リストアの場合は必ずゲームデータリロード.
            Menu_Header.Instance.Reload(true);
        }
        // Close invokes the buy callback here, after the refresh and any reload.
        Close();
    }

    private void ShowFundSettlement()
    {
        // The flag is set before the coroutine starts, so Close is blocked until the page's
        // coroutine finishes.
        m_isOpenWebView = true;
        StartCoroutine(ShowFundSettlementCR());
    }
    private IEnumerator ShowFundSettlementCR()
    {
        yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.ShopShikin
                                                    , "settlement"
                                                    );
        m_isOpenWebView = false;
    }
    private void ShowCommercialTransactions()
    {
        m_isOpenWebView = true;
        StartCoroutine(ShowCommercialTransactionsCR());
    }
    private IEnumerator ShowCommercialTransactionsCR()
    {
        yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.ShopTokusyo
                                                    , "trade"
                                                    );
        m_isOpenWebView = false;
    }

    #endregion
}
