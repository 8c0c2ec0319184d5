/*
 * Runs the shop top page's banner carousel. Setup turns ShopBannerData into clickable pages on a
 * FingerChasePageArea, Update advances a page every m_changeTime seconds, and a tap routes on the
 * banner's shop_type to the matching shop dialog. m_startTime is reset by Setup, by each page fit
 * and by each automatic move, so a manual swipe restarts the countdown. Auto-advance runs only
 * when there is more than one banner, Setup has run and swiping is allowed. Most shop dialogs
 * opened here receive ReSetup, which rebuilds the carousel from the current banner data.
 */
using UnityEngine.UI ;
using UnityEngine ;
using DG.Tweening ;
using System.Collections.Generic;
using Scramble.Game.Sound;
using Scramble.Lib.Api;

public class MenuParts_ShopBanner : MonoBehaviour
{
    /// <summary>
    /// Set from outside. While it is true, page changes play no flick sound.
    /// </summary>
    public bool isOpenTrade
    {
        get
        {
            return m_isOpenTrade;
        }
        set
        {
            m_isOpenTrade = value ;
        }
    }

    /// <summary>
    /// 資源タブの選択切り替えに伴う動作停止
    /// </summary>
    public bool isSwipe
    {
        // Also turns finger scrolling on or off, and Update stops auto-advance while the value is
        // false.
        set
        {
            m_isSwipe = value ;
            m_fingerChaseArea.SetEnableScroll(value) ;
        }
    }
    
    [SerializeField]
    private FingerChasePageArea m_fingerChaseArea ;
    [SerializeField]
    private GameObject m_bannerParentObj ;
    [SerializeField]
    private ButtonFlashEffectMove m_leftVecButton;
    [SerializeField]
    private ButtonFlashEffectMove m_rightVecButton;
    /// <summary>
    /// Passed to each banner page as its click margin.
    /// </summary>
    [SerializeField]
    private float m_bannerClickButtonMargin = 0.5f ;
    /// <summary>
    /// Seconds a page stays before Update advances it; 15 by default.
    /// </summary>
    [SerializeField]
    private float m_changeTime = 15.0f;

    float m_startTime;
    /// <summary>
    /// Becomes false when there are zero or one banners, which stops auto-advance in Update.
    /// </summary>
    bool m_isScroll = true;
    bool m_isInit = false;
    bool m_isSwipe = true;
    bool m_isOpenTrade = false;

    void Awake()
    {
        m_rightVecButton.onClick.AddListener(() =>
        {
            // The right arrow calls MovePage(true) and the left arrow calls MovePage(false).
            // Update's auto-advance also uses false, the same as the left arrow.
            m_fingerChaseArea.MovePage(true);
        });
        m_leftVecButton.onClick.AddListener(() =>
        {
            m_fingerChaseArea.MovePage(false);
        });
    }

    /// <summary>
    /// お店トップページバナー初期化
    /// </summary>
    public void Setup(Scramble.Game.Master.ShopBannerData[] bannerlist)
    {
        m_startTime = Time.time;

        m_isScroll = bannerlist.Length > 1;

        List<FingerChasePage.PageDataBase> pageList = new List<FingerChasePage.PageDataBase>();

        for (int i = 0; i < bannerlist.Length; i++)
        {
            FingerChaseButtonPage.PageData pageData = new FingerChaseButtonPage.PageData() ;
            pageData.image_url = bannerlist[i].url ;
            pageData.clickMargin = m_bannerClickButtonMargin ;
            // The banner's shop_type becomes the page id that OnTapBanner receives and matches
            // against BannerList.
            pageData.id = bannerlist[i].shop_type ;
            pageData.callback = OnTapBanner ;
            pageList.Add( pageData ) ;
        }

        // With one banner or none there is nothing to flip to, so both arrows are hidden.
        if (bannerlist.Length <= 1)
        {
            m_rightVecButton.gameObject.SetActive(false);
            m_leftVecButton.gameObject.SetActive(false);
        }

        // Pages attach under m_bannerParentObj, starting at index 0.
        m_fingerChaseArea.SetupList(pageList, m_bannerParentObj.transform, 0) ;
        m_fingerChaseArea.SetOnChaseFitObjectCallback( OnFitObject ) ;
        // Update does nothing until this flag is set.
        m_isInit = true;
    }

    /// <summary>
    /// バナーのクリックイベント通知
    /// </summary>
    /// <param name="id">Bannerの種類</param>
    private void OnTapBanner( int id )
    {
        switch (id)
        {
            // Both the default and the limited stone banners open the same stone shop.
            case (int)BannerList.Default:
            case (int)BannerList.Stone:
                // 皇石ショップ
                OpenStoneShop();
                break;
            case (int)BannerList.Gold:
                // ゴールドショップ
                Scramble.Game.Master.ShopGoldData[] goldList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopGoldData).GetDataAll<Scramble.Game.Master.ShopGoldData>();
                // A missing or empty gold list leaves the tap without effect, and the item case
                // does the same.
                if (goldList != null && goldList.Length > 0)
                {
                    ScrambleDialogUtil.ShowDialog_GoldShop(goldList, ReSetup);
                }
                break;
            case (int)BannerList.Item:
                // アイテムショップ
                Scramble.Game.Master.ShopItemData[] itemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopItemData).GetDataAll<Scramble.Game.Master.ShopItemData>();
                if (itemList != null && itemList.Length > 0)
                {
                    ScrambleDialogUtil.ShowDialog_ItemShop(itemList, ReSetup);
                }
                break;
            case (int)BannerList.Limit:
                // 限定パック
                OpenPackShop();
                break;
            case (int)BannerList.Premium:
                // プレミアムショップ
                OpenPremiumShop();
                break;
            case (int)BannerList.Pass:
                // プレミアム文金花
                OpenPass(1);
                break;
            case (int)BannerList.Login:
                // ログイン文金花
                OpenPass(2);
                break;
        }
    }

    /// <summary>
    /// 皇石ショップを開く。
    /// </summary>
    private void OpenStoneShop()
    {
        Scramble.Game.Master.ShopStoneData[] dataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<Scramble.Game.Master.ShopStoneData>();
        if (dataList != null && dataList.Length > 0)
        {
            // Unlike the other shops, the stone shop gets no close callback, so the banner is not
            // rebuilt after it.
            ScrambleDialogUtil.ShowDialog_StoneShop(dataList, null);
        }
    }

    /// <summary>
    /// Packショップを開く。
    /// </summary>
    private void OpenPackShop()
    {
        Scramble.Game.Master.ShopPackData[] dataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPackData).GetDataAll<Scramble.Game.Master.ShopPackData>();
        if (dataList != null && dataList.Length > 0)
        {
            ScrambleDialogUtil.ShowDialog_PackShop(dataList, ReSetup);
        }
    }

    /// <summary>
    /// プレミアムショップを開く。
    /// </summary>
    private void OpenPremiumShop()
    {
        Scramble.Game.Master.ShopPremiumData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPremiumData).GetAtIdx(0) as Scramble.Game.Master.ShopPremiumData;
        // Passed on even when index 0 holds no ShopPremiumData, in which case the as-cast yields
        // null.
        ScrambleDialogUtil.ShowDialog_PremiumShop(data, ReSetup);
    }

    /// <summary>
    /// パスを購入する。
    /// </summary>
    private void OpenPass(int passType)
    {
        Scramble.Game.Master.ShopPremiumData premiumData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPremiumData).GetAtIdx(0) as Scramble.Game.Master.ShopPremiumData;
        if (premiumData == null)
        {
            //プレミアムショップ情報がとれない
            return;
        }

        Scramble.Game.Master.ShopStoneData[] dataStoneList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<Scramble.Game.Master.ShopStoneData>();
        if(dataStoneList == null || dataStoneList.Length == 0)
        {
            //皇石Shop情報がとれない
            return;
        }

        Scramble.Game.Master.ShopGachaPassportData passData = null;
        //文金花データを取得する
        foreach ( Scramble.Game.Master.ShopGachaPassportData pass in premiumData.passes)
        {
            // The loop does not stop at a match, so the last pass with this type wins.
            if (pass.pass.pass_type == passType)
            {
                passData = pass;
            }
        }
        if (passData == null)
        {
            //文金花データがない
            return;
        }

        //文金花の価格情報を初期化する
        passData.yen = 0;
        // The price fields start empty, so a pass not looked up below reaches the dialog with yen
        // 0, no stones and no product id.
        passData.getStoneCount = 0;
        passData.productId = string.Empty;
        Scramble.Game.Master.ShopStoneData information = null;
        List<string> productIdList = new List<string>();
        // The price is looked up only for currency_type 26. Other passes keep the reset values and
        // an empty product id list.
        if (passData.currency_type == 26)
        {
            //文金花の購入が現金の場合皇石で再検索する
            foreach (Scramble.Game.Master.ShopStoneData shopData in dataStoneList)
            {
                // Stone entries with shop_type 1 are matched to the pass by shop_id, and the last
                // match wins.
                if (shopData.shop_type == 1 && passData.id == shopData.shop_id)
                {
                    information = shopData;
                }
                // Every stone product id is collected, matched or not, for the purchase step.
                productIdList.Add(shopData.product_id);
            }
            if (information == null)
            {
                //皇石検索不可
                return;
            }
            // Copies the matched product's stone count, store id and price onto the pass entry
            // itself.
            passData.getStoneCount = information.quantity;
            passData.productId = information.product_id;
            passData.yen = information.yen;
        }
        ScrambleDialogUtil.ShowDialog_AppealShop( passData, productIdList.ToArray() , ReSetup ) ;
    }

    /// <summary>
    /// ショップ抽選後の再描画
    /// </summary>
    private void ReSetup()
    {
        // Rebuilds from the banner data currently held in ServerDataPool.
        Scramble.Game.Master.ShopBannerData[] bannerData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopBannerData).GetDataAll<Scramble.Game.Master.ShopBannerData>();
        Setup(bannerData);
    }

    /// <summary>
    /// フリック処理の変更
    /// </summary>
    /// <param name="obj"></param>
    private void OnFitObject(FingerChasePage obj)
    {
        // The flick sound plays only when no trade view is open and no dialog is up.
        if (!m_isOpenTrade && CommonLib.UI.UGUILibrary.DialogManager.Instance.OpenDialogCount <= 0)
        {
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.FLICK), null, 0);
        }
        this.m_startTime = UnityEngine.Time.time;
    }



    void Update()
    {
        if (!m_isScroll)
        {
            return;
        }

        if (!m_isInit)
        {
            return;
        }

        if (!m_isSwipe)
        {
            return;
        }

        // With the default 15 seconds, a page shown at 100.0 moves once Time.time passes 115.0.
        if (m_changeTime < Time.time - m_startTime)
        {
            if (!m_isOpenTrade && CommonLib.UI.UGUILibrary.DialogManager.Instance.OpenDialogCount <= 0)
            {
                Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.FLICK), null, 0);
            }
            m_fingerChaseArea.MovePage(false);
            this.m_startTime = UnityEngine.Time.time;
        }
    }

    /// <summary>
    /// Values 0 to 7 are the shop_type ids carried by banner pages.
    /// </summary>
    private enum BannerList
    {
        /// <summary> 皇石(通常表示) </summary>
        Default = 0,
        /// <summary> プレミアムショップ </summary>
        Premium,
        /// <summary> 限定パック </summary>
        Limit,
        /// <summary> アイテムショップ </summary>
        Item,
        /// <summary> ゴールドショップ </summary>
        Gold,
        /// <summary> 皇石(限定表示) </summary>
        Stone,
        /// <summary> プレミアム文金花 </summary>
        Pass,
        /// <summary> ログイン文金花 </summary>
        Login,
    }
}
