/*
 * Shows the pack shop dialog. It fills a scroll list with packs that take their price from
 * matching stone shop records, and sends each tap either to an in-game currency confirmation or to
 * a store purchase. Open() loads the lists from the server in a coroutine, while Open(dataList,
 * ...) uses packs the caller supplies. Both fill m_stoneDataList, which the store purchase path
 * reads, so one of them must run before any buying. A store purchase runs BuyPack,
 * CheckLimitOverStone, CheckBirthDayData, BuyLimitPack, BuyLimitPackApi and then OnBuySuccess.
 * m_isOpenWebView is shared by the legal-page buttons and Close, and it blocks closing while a web
 * view is up.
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
/// ショップPackダイアログ.
/// </summary>
public class Dialog_PackShop : DialogBase
{
    #region public

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open(System.Action buyCallBack = null)
    {
        // Stored for the purchase paths. BuyPack's confirmation callback, BuyLimitPackApi's
        // failure branch and OnBuySuccess invoke it when it is not null.
        m_buyCallBack = buyCallBack;

        // Clearing first leaves Close as the only back-button handler while this dialog is open,
        // replacing whatever an earlier screen registered.
        BackEventOptionBase.onTapBack.RemoveAllListeners();
        BackEventOptionBase.onTapBack.AddListener(Close);

        m_closeButton.onClick.AddListener(Close);

        m_commercialtransactionsButton.onClick.AddListener(ShowCommercialTransactions);
        m_fundsettlementButton.onClick.AddListener(ShowFundSettlement);

        // Returns before the list is built. LoadPackData fills the scroll view and calls Init only
        // after the shop information request finishes.
        StartCoroutine(LoadPackData());
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open(ShopPackData[] dataList, System.Action buyCallBack = null)
    {
        // Kept in the field because BuyLimitPack later builds its product id list from it.
        m_stoneDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();
        // A pack is filled only when its currency_type is 26. It takes yen, product id, stone
        // amount and icon flag from the first stone record whose shop_id equals the pack id, and
        // the loop breaks there. Example: pack id 5 with currency_type 26 and a record with
        // shop_id 5 and yen 480 gets d.yen = 480. Other packs keep the values they came with.
        foreach (var d in dataList)
        {
            foreach (var s in m_stoneDataList)
            {
                if (d.id == s.shop_id && d.currency_type == 26)
                {
                    d.yen = s.yen;

                    d.productId = s.product_id;

                    d.getStoneCount = s.quantity;
                    d.isShowStoneIcon = s.is_show;
                    break;
                }
            }
        }
        // Unlike LoadPackData, this path hands the list to the scroll view without checking its
        // length.
        m_scrollView.InitializeList(dataList, BuyPack);

        m_buyCallBack = buyCallBack;

        BackEventOptionBase.onTapBack.RemoveAllListeners();
        BackEventOptionBase.onTapBack.AddListener(Close);

        m_closeButton.onClick.AddListener(Close);

        m_commercialtransactionsButton.onClick.AddListener(ShowCommercialTransactions);
        m_fundsettlementButton.onClick.AddListener(ShowFundSettlement);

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

    /// <summary>
    /// 石達：上限到達しておりますメッセージ.
    /// </summary>
    [SerializeField]
    private string m_HaveLimitMessage = "皇石の所持数が\n上限に達しております。";

    private System.Action           m_buyCallBack;
    /// <summary>
    /// Stone shop records read in Open or LoadPackData. BuyLimitPack reads every non-null entry's
    /// product id, so this must be set before a store purchase.
    /// </summary>
    private ShopStoneData[]         m_stoneDataList;
    /// <summary>
    /// Set by the legal-page buttons and cleared when their web view coroutine ends. While it is
    /// true, Close returns without closing.
    /// </summary>
    private bool                    m_isOpenWebView;      // WebViewを開いているか

    /// <summary>
    /// 開始.
    /// </summary>
	private void Start()
    {

    }

    /// <summary>
    /// パックデータ読み込み.
    /// </summary>
    private IEnumerator LoadPackData()
    {
        // The connecting overlay stays up until the shop information request completes and the
        // list is built.
        Menu_NowLoading.Instance.Setup_Connecting();
        // The lists below are read from the server data pool only after this request has finished.
        yield return Apis.Api_GetShopInformation();

        var packDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPackData).GetDataAll<ShopPackData>();
        m_stoneDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();

        List<int> idList = new List<int>();
        // Same matching as Open(dataList, ...): only packs with currency_type 26 take price,
        // product id, stone amount and icon flag from the stone record whose shop_id equals the
        // pack id.
        foreach (var d in packDataList)
        {
            foreach (var s in m_stoneDataList)
            {
                idList.Add(d.id);
                if (d.id == s.shop_id && d.currency_type == 26)
                {
                    d.yen = s.yen;

                    d.productId = s.product_id;

                    d.getStoneCount = s.quantity;
                    d.isShowStoneIcon = s.is_show;
                    break;
                }
            }
        }

        // With no packs the scroll view is left uninitialised, but the overlay is still removed
        // and Init still runs.
        if (packDataList != null && packDataList.Length > 0)
        {
            m_scrollView.InitializeList(packDataList, BuyPack);
        }

        Menu_NowLoading.Instance.Deactive_Connecting();

        BackEventOptionBase.onTapBack.RemoveAllListeners();
        BackEventOptionBase.onTapBack.AddListener(Close);

        m_closeButton.onClick.AddListener(Close);

        Init();
    }

    /// <summary>
    /// 購入
    /// </summary>
	private void BuyPack(ShopPackData data, ShopLimitNode node)
    {
        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        // haveCount picks the balance that the price is compared with: vermillion_stone by
        // default, gold when currency_type is 2, and pay_vermillion_stone when the node marks
        // compensation stone. The last test wins, so a gold-priced node flagged as compensation
        // stone is checked against pay_vermillion_stone.
        int haveCount = userData.vermillion_stone;

        if (data.currency_type == 2) haveCount = userData.gold;
        if (node.isCompensationStone) haveCount = userData.pay_vermillion_stone;

        // A node that cannot be bought only raises its not-buy event, and no balance or cap check
        // runs.
        if (node.isBuy)
        {
            // Non-money nodes are paid from the in-game balance, while money nodes go through the
            // store purchase.
            if (!node.isMoney)
            {
                //石が足りているか判定
                if (data.stone_price <= haveCount)
                {
                    // An equal balance counts as enough: stone_price 50 with haveCount 50 opens
                    // the confirmation. Its callback invokes the buy callback and then OnClose
                    // directly, so this path closes without Close's web view check.
                    ScrambleDialogUtil.ShowDialog_ItemBuyConfirmation(data, node.saleRemainCount, haveCount, node.isLimitOver,
                        () =>
                        {
                            if (m_buyCallBack != null)
                            {
                                m_buyCallBack.Invoke();
                            }

                            OnClose(m_closeButton.gameObject);
                        });
                }
                else
                {
                    // A short balance shows the not-enough dialog, whose callback closes this
                    // dialog.
                    ScrambleDialogUtil.ShowDialog_NotEnoughStone(data.name, haveCount, node.isCompensationStone, () =>
                    {
                        OnClose(m_closeButton.gameObject);
                    });
                }
            }
            else
            {
                // ショップ購入時の上限到達判定
                if (data.isShowStoneIcon && CheckLimitOverStone(data))
                {
                    return;
                }

                // The store purchase starts only from CheckBirthDayData's callback, and only after
                // the cap check has passed.
                CheckBirthDayData(data, node);
            }
        }
        else
        {
            node.OnNotBuyEvent();
        }
    }

    /// <summary>
    /// 獲得皇石が上限を超えるか確認.
    /// </summary>
    private bool CheckLimitOverStone(ShopPackData data)
    {
        // Total stones the pack grants: its base getStoneCount plus the quantity of every detail
        // of type 1.
        int stoneValue = data.getStoneCount;
        foreach ( var item in data.details )
        {
            if ( item.type == 1 )
            {
                stoneValue += item.quantity;
            }
        }

        UserData userData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserData ).GetAtIdx( 0 ) as UserData;
        // The cap is compared against vermillion_stone even when the node uses compensation stone.
        int haveCount = userData.vermillion_stone;

        // マスタデータから持てる上限石値を参照
        var consData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("vermillion_stone_max") as ConstantMasterData;
        // int.Parse throws if the constant's value is not integer text.
        int maxStone = int.Parse(consData.value);

        // The strict comparison lets a purchase reach the cap exactly. Example: base 100 plus a
        // type 1 detail of 20 gives 120. Holding 9,900 with a max of 10,000 gives 10,020, which is
        // over, so the failure message shows and true tells BuyPack to stop.
        if (haveCount + stoneValue > maxStone)
        {
            ScrambleDialogUtil.ShowDialog_ItemBuyFailed(m_HaveLimitMessage, null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 誕生日が入力済みかどうかチェック.
    /// </summary>
    private void CheckBirthDayData(ShopPackData data, ShopLimitNode node)
    {
        // Both branches end in BuyLimitPack. An unregistered birthday only adds the age
        // verification dialog first, and its callback then buys.
        DeviceManager.CheckBirthDayData((isRegistration) =>
        {
            if (isRegistration)
            {
                //誕生日が登録されていた場合は
                BuyLimitPack(data, node);
            }
            else
            {
                ScrambleDialogUtil.ShowDialog_AgeVerification(() =>
                {
                    BuyLimitPack(data, node);
                });
            }
        });
    }

    /// <summary>
    /// 購入して加算
    /// </summary>
    private void BuyLimitPack(ShopPackData data, ShopLimitNode node)
    {
        //プロダクトID登録
        List<string> consumableList = new List<string>();

        // Every non-null stone record's product id goes into the list passed alongside
        // node.productId. If m_stoneDataList is null, reading Length throws.
        for (int i = 0; i < m_stoneDataList.Length; i++)
        {
            if (m_stoneDataList[i] != null)
            {
                consumableList.Add(m_stoneDataList[i].product_id);
            }
        }

        // The overlay shown here is hidden first thing in BuyLimitPackApi, when the purchase
        // result arrives.
        Menu_NowLoading.Instance.Setup_Connecting();

        // A new purchase manager is created and initialised with this dialog for every purchase.
        PurchaseManager purchaseManager = new PurchaseManager();
        purchaseManager.InitializePurchase(this);
        // 購入
        purchaseManager.Purchase(node.productId, consumableList.ToArray(), (_r) =>
        {
            // The result is handled in a coroutine on this dialog because OnBuySuccess yields on
            // the shop information request.
            StartCoroutine(BuyLimitPackApi(data, _r));
        });
    }

    /// <summary>
    /// 購入API処理
    /// </summary>
    private IEnumerator BuyLimitPackApi(ShopPackData data, PurchaseManager.PURCHASE_RESULT result)
    {
        Menu_NowLoading.Instance.Deactive_Connecting();

        // A SUCCESS result waits for OnBuySuccess in place. RESTORED first shows the result dialog
        // and starts OnBuySuccess from its callback. Any other result closes the dialog and shows
        // the result dialog afterwards.
        if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS)
        {
            // success
            MetapsAnalyticsScript.TrackEvent(data.productId, data.yen.ToString());
            yield return OnBuySuccess(data, result);
        }
        else if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
        {
            // A restored purchase records the same analytics event as a successful one: the pack
            // product id and the yen price as text.
            MetapsAnalyticsScript.TrackEvent(data.productId, data.yen.ToString());
            ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id, () =>
            {
                StartCoroutine(OnBuySuccess(data, result));
            });
        }
        else
        {
            // The result dialog is assigned as the close-complete callback before Close runs, so
            // it is in place by the time the close completes.
            OnCloseCompleteCallback = () =>
            {
                ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id);
            };

            // The buy callback still runs on failure or cancel, and then Close runs. If a web view
            // is open, Close returns and the dialog stays.
            if (m_buyCallBack != null)
            {
                m_buyCallBack.Invoke();
            }

            Close();
        }
    }

    /// <summary>
    /// 購入成功.
    /// </summary>
    private IEnumerator OnBuySuccess(ShopPackData data, PurchaseManager.PURCHASE_RESULT result)
    {
        // 皇石が増えるエフェクトを再生
        bool isGoldEffect = false; // ゴールドのエフェクト？
        int index = 0;
        int goldCount = 0;
        // stoneCount starts from the pack's base amount, and detail quantities are added only for
        // SUCCESS. For RESTORED no effect callback is set at all.
        int stoneCount = data.getStoneCount;
        // 付加アイテム処理
        if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS)
        {
            // Example: base 300 with details of type 1 quantity 50 and type 2 quantity 1,000 gives
            // stoneCount 350 and goldCount 1,000, with the gold effect on.
            foreach (var s in data.details)
            {
                if (s.type == 2) // ゴールド
                {
                    isGoldEffect = true;
                    goldCount += s.quantity;
                }
                else if (s.type == 1) // 石
                {
                    stoneCount += s.quantity;
                }

                index++;
            }

            // The effects are queued on OnCompleteCloseCallback and use the totals captured above.
            // The stone effect is skipped when the total is zero. The gold effect runs whenever a
            // type 2 detail was seen, even if its quantities sum to zero.
            OnCompleteCloseCallback = () =>
            {
                if (stoneCount != 0)
                {
                    Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.STONE, Vector2.zero, stoneCount);
                }

                if (isGoldEffect)
                {
                    Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.GOLD, Vector2.zero, goldCount);
                }
            };
        }

        Menu_NowLoading.Instance.Setup_Connecting();

        // Refreshes the shop information under the connecting overlay before the caller's callback
        // runs.
        yield return Apis.Api_GetShopInformation();

        Menu_NowLoading.Instance.Deactive_Connecting();

        if (m_buyCallBack != null)
        {
            m_buyCallBack.Invoke();
        }

        // キャンセル処理中は通常のレスポンスが返ってくるのでRESTOREDの判定を付け加える
        if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
        {
            // リストアの場合は必ずゲームデータリロード.
            Menu_Header.Instance.Reload(true);
        }

        // Close may return without closing if the web view flag is still set.
        Close();
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void Close()
    {
        // While a legal page is open, both the back button and the close button do nothing.
        if (m_isOpenWebView)
        {
            return;
        }

        // The null checks cover a close button that was never assigned or has been destroyed.
        if (m_closeButton != null && m_closeButton.gameObject != null)
        {
            OnClose(m_closeButton.gameObject);
        }
    }

    private void ShowFundSettlement()
    {
        // The flag is set before the coroutine starts, so Close is already blocked while the web
        // view opens.
        m_isOpenWebView = true;
        StartCoroutine(ShowFundSettlementCR());
    }
    private IEnumerator ShowFundSettlementCR()
    {
        yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.ShopShikin
                                                    , "settlement"
                                                    );
        // The flag stays set until DispWebView's coroutine completes, and only then can the dialog
        // close again.
        m_isOpenWebView = false;
    }
    private void ShowCommercialTransactions()
    {
        // Same guard as the fund settlement page: Close stays blocked until the web view coroutine
        // ends.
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
