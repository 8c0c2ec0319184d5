/*
 * Runs the paid stone shop dialog: it loads or receives the stone product list, shows the products
 * whose shop_type is 0, and drives a purchase from tap to server refresh. A tap goes through
 * BuyStone (sale and holding-limit checks), then CheckBirthDayData, PlayPurchase, BuyStoneApi
 * (which branches on the result), and finally OnBuySuccess (refetch, caller callback, close).
 * m_stoneDataList is shared by the list view and PlayPurchase, and m_isOpenWebView blocks Close
 * while a web view is showing. Both Open overloads register the back, close and web view handlers,
 * clear the stone NEW badge and call Init last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib;
using Scramble.Lib.Device;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

public class Dialog_StoneShop : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    ShopItemScrollView m_scrollView;

    /// <summary> 皇石(上限到達時メッセージ) </summary>
    [SerializeField]
    string m_HaveLimitMessage = "皇石の所持数が\n上限に達しております。";

    [SerializeField]
    Button m_closeButton;
    [SerializeField]
    Button m_fundsettlementButton;
    [SerializeField]
    Button m_commercialtransactionsButton;

    ShopStoneData[] m_stoneDataList;

    /// <summary>
    /// The caller's callback, run in OnBuySuccess after the shop data has been refetched.
    /// </summary>
    System.Action m_buyCallBack;
    /// <summary>
    /// True from a web view button tap until its DispWebView coroutine finishes. Close returns
    /// early while it is set.
    /// </summary>
    bool m_isOpenWebView;

    void Start()
    {
    }

    /// <summary>
    /// Fetches the product list from the server first. The other overload is for a caller that
    /// already holds the data.
    /// </summary>
    public void Open(System.Action buyCallBack = null)
    {
        m_buyCallBack = buyCallBack;
        StartCoroutine(LoadStoneData());
    }

    public void Open(ShopStoneData[] dataList, System.Action buyCallBack = null)
    {
        m_buyCallBack = buyCallBack;
        List<ShopStoneData> _skureveList = new List<ShopStoneData>() ;
        foreach( ShopStoneData _data in dataList )
        {
            // Only shop_type 0 entries are listed here. MenuParts_ShopBanner matches shop_type 1
            // entries to passes.
            if( _data.shop_type == 0 )
            {
                _skureveList.Add(_data) ;
            }
        }

        m_stoneDataList = _skureveList.ToArray() ;
        m_scrollView.InitializeList(m_stoneDataList, BuyStone);

        // Clearing first leaves Close as the only back-tap handler while this dialog is open.
        BackEventOptionBase.onTapBack.RemoveAllListeners();
        BackEventOptionBase.onTapBack.AddListener(Close);

        m_closeButton.onClick.AddListener(this.Close);
        m_commercialtransactionsButton.onClick.AddListener(this.ShowCommercialTransactions);
        m_fundsettlementButton.onClick.AddListener(this.ShowFundSettlement);

        //NEWバッジの削除
        DeviceManager.ShopBadgeData data = DeviceManager.shopBadgeData;
        // Opening the shop clears the stone NEW badge and saves the change.
        data.m_isStoneBadge = false;
        data.m_stoneNewList = null;
        DeviceManager.SaveShopBadgeData();


        Init();
    }

    private void Close()
    {
        //お店バナーが開いていたら何もしない。
        if( m_isOpenWebView == true )
        {
            return ;
        }

        // OnClose takes the button's GameObject, so a missing button skips closing.
        if ( m_closeButton!=null && m_closeButton.gameObject != null )
        {
            this.OnClose(m_closeButton.gameObject);
        }
    }

    /// <summary>
    /// 皇石情報取得
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator LoadStoneData()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        // Waits for the shop information request before reading ShopStoneData from ServerDataPool.
        yield return Apis.Api_GetShopInformation();
        ShopStoneData[] dataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();

        List<ShopStoneData> _skureveList = new List<ShopStoneData>() ;
        foreach( ShopStoneData _data in dataList )
        {
            if( _data.shop_type == 0 )
            {
                _skureveList.Add(_data) ;
            }
        }

        m_stoneDataList = _skureveList.ToArray() ;

        // ToArray never returns null, so this only skips list setup when no shop_type 0 entry
        // exists.
        if (m_stoneDataList != null && m_stoneDataList.Length > 0)
        {
            m_scrollView.InitializeList(m_stoneDataList, BuyStone);
        }

        Menu_NowLoading.Instance.Deactive_Connecting(useFade: true);

        BackEventOptionBase.onTapBack.RemoveAllListeners();
        BackEventOptionBase.onTapBack.AddListener(Close);

        m_closeButton.onClick.AddListener(this.Close);
        m_commercialtransactionsButton.onClick.AddListener(this.ShowCommercialTransactions);
        m_fundsettlementButton.onClick.AddListener(this.ShowFundSettlement);

        //NEWバッジの削除
        DeviceManager.ShopBadgeData data = DeviceManager.shopBadgeData;
        data.m_isStoneBadge = false;
        data.m_stoneNewList = null;
        DeviceManager.SaveShopBadgeData();


        Init();
    }

    private void BuyStone(ShopStoneData data, ShopStoneNode node)
    {
        // A sale item that can no longer be bought gets the node's own rejection feedback, and no
        // purchase starts.
        if (node.isSale && node.isBuy == false)
        {
            node.OnNotBuyEvent();
            return;
        }

        ServerDataPool pool = ServerDataPool.Instance;
        ConstantMasterData constant = null;
        constant = pool.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("vermillion_stone_max") as ConstantMasterData;
        int max = int.Parse(constant.value);

        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        int hava = userData.vermillion_stone;

        // Both paid and free quantities count toward the cap. With a max of 1000 and 900 held, a
        // pack of 80 plus 20 free is allowed, while 80 plus 21 shows the limit message.
        if (hava + data.quantity + data.free_quantity <= max)
        {
            CheckBirthDayData(data);
        }
        else
        {
            ScrambleDialogUtil.ShowDialog_ItemBuyFailed(m_HaveLimitMessage, null);
        }
    }

    /// <summary>
    /// 生年月日チェック
    /// </summary>
    /// <param name="data"></param>
    private void CheckBirthDayData(ShopStoneData data)
    {
        // The purchase starts right away when a birth date is registered, or otherwise after the
        // age verification dialog completes.
        DeviceManager.CheckBirthDayData((bool isRegistration) => 
        {
            if(isRegistration == true)
            {
                PlayPurchase(data);
                
            }
            else
            {
                ScrambleDialogUtil.ShowDialog_AgeVerification(() => 
                {
                    PlayPurchase(data);                 
                });
            }
        });
    }

    private void PlayPurchase(ShopStoneData data)
    {
        List<string> idList = new List<string>();
        // Every listed product id is handed to the purchase together with the chosen one.
        foreach (ShopStoneData shopData in m_stoneDataList)
        {
            idList.Add(shopData.product_id);
        }
        // The loading overlay stays up until BuyStoneApi hides it when the purchase result
        // arrives.
        Menu_NowLoading.Instance.Setup_Connecting();
        PurchaseManager purchase = new PurchaseManager();
        purchase.InitializePurchase(this);
        purchase.Purchase(data.product_id, idList.ToArray(), _r =>
        {
            // Started as a coroutine on this dialog so the follow-up server request can yield.
            StartCoroutine(BuyStoneApi(data, _r));
        });
    }

    IEnumerator BuyStoneApi(ShopStoneData data, PurchaseManager.PURCHASE_RESULT result)
    {
        Menu_NowLoading.Instance.Deactive_Connecting(useFade: true);

        if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS)
        {
            MetapsAnalyticsScript.TrackEvent(data.product_id, data.yen.ToString());

            yield return OnBuySuccess(data, result);
        }
        else if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
        {
            MetapsAnalyticsScript.TrackEvent(data.product_id, data.yen.ToString());

            // For a restored purchase, the result dialog is shown first and OnBuySuccess runs from
            // its close callback.
            ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id, () =>
            {
                StartCoroutine(OnBuySuccess(data, result));
            });
        }
        else
        {
            // Failures and cancellations close the shop first, and the result dialog opens from
            // this dialog's close callback.
            OnCloseCompleteCallback = () =>
            {
                ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id);
            };
            Close();
        }
    }

    IEnumerator OnBuySuccess(ShopStoneData data, PurchaseManager.PURCHASE_RESULT result)
    {
        if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS)
        {
            // Only a fresh purchase plays the header gain effect after the shop closes, counting
            // paid plus free stones.
            OnCloseCompleteCallback = () =>
            {
                Menu_Header.Instance.PlayGetPointEffect(
                    Menu_Header.AbsorptionEffType.STONE, Vector3.zero, data.quantity + data.free_quantity
				);
            };
        }

        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetShopInformation();
        Menu_NowLoading.Instance.Deactive_Connecting(useFade: true) ;

        if (m_buyCallBack != null)
        {
            m_buyCallBack();
        }

        // A restored purchase gets no gain effect and reloads the header instead.
        if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
        {
            Menu_Header.Instance.Reload(true);
        }

        // Runs after the refetch and the caller callback. It does nothing while the web view flag
        // is set.
        Close();
    }

    private void ShowFundSettlement()
    {
        m_isOpenWebView = true;

        StartCoroutine(ShowFundSettlementCR());
    }

    private IEnumerator ShowFundSettlementCR()
    {
        yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.ShopShikin, "settlement");

        // Reset only after the DispWebView coroutine has ended, so Close stays blocked until then.
        m_isOpenWebView = false ;
    }

    private void ShowCommercialTransactions()
    {
        m_isOpenWebView = true;

        StartCoroutine(ShowCommercialTransactionsCR());
    }

    private IEnumerator ShowCommercialTransactionsCR()
    {
        yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.ShopTokusyo, "trade");

        m_isOpenWebView = false ;
    }

}
