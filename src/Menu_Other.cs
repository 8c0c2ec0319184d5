/*
 * Runs the home menu's list of miscellaneous buttons. Setup keeps the serialized buttons whose
 * isActive is set, sorts them by sortNumber, sizes the scroll content, stacks them in a column and
 * wires each tap to OnClickButton. Open and Close both play a per-button tween staggered by list
 * index. Each hangs a one-shot callback on the last button, which has the longest delay: on
 * opening it enables the return button and back key, and on closing it starts the window's
 * out-animation. m_isProcess lets only one button action run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.Common;
using Scramble.Lib;
using Scramble.Lib.Device;
using Scramble.Game.Master;
using System.Security.Cryptography;
using DG.Tweening;
using Scramble.Lib.Api;

public class Menu_Other : Menu_HomeMenu_Child {

    /// <summary>
    /// One serialized menu entry. m_tweenEndCallBack is cleared after it fires, so Open and Close
    /// each assign it again before every tween.
    /// </summary>
    [System.Serializable]
    public class MenuButton
    {
        public ButtonKind m_buttonType;

        public MenuParts_ButtonSwitch m_buttonSwitch;

        public int sortNumber;

        public bool isActive = true;

        [SerializeField]
        CanvasGroup m_canvasGroup;

        [SerializeField]
        YTweenCanvasGroupAlpha m_alphaTween;

        public RectTransform m_trans;

        /// <summary>
        /// Local position recorded when a slide-in starts and restored after the fade-out, so the
        /// next slide-in starts from the same place.
        /// </summary>
        Vector2 m_initPos = Vector2.zero;

        /// <summary>
        /// Nothing shown assigns this, so the slide-in targets local x 0.
        /// </summary>
        Vector2 m_tweenPos = Vector2.zero;

        public GameObject m_buttonMask;

        public DG.Tweening.TweenCallback m_tweenEndCallBack;


        /// <summary>
        /// With isJoin the button slides horizontally after the given delay with an OutBack ease;
        /// otherwise it fades from 1 to 0 through the alpha tween. Either way it stays
        /// non-interactable until its tween ends, and then the one-shot end callback runs.
        /// </summary>
        public void PlayAnimation(float duration, float dlay, bool isJoin)
        {
            m_buttonSwitch.GetButton().interactable = false;
            m_canvasGroup.alpha = 1;

            if (isJoin)
            {
                m_initPos = m_trans.localPosition;

                m_trans.DOLocalMoveX(m_tweenPos.x, duration).SetDelay(dlay).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    m_buttonSwitch.GetButton().interactable = true;
                    if (m_tweenEndCallBack != null)
                    {
                        m_tweenEndCallBack();
                        m_tweenEndCallBack = null;
                    }
                });

            }
            else
            {
                // Clearing first keeps exactly one finish handler across repeated fade-outs.
                m_alphaTween.FinishEvent.RemoveAllListeners();
                m_alphaTween.FinishEvent.AddListener(() =>
                {
                    m_buttonSwitch.GetButton().interactable = true;
                    // Only x is restored; alpha stays 0 until the next PlayAnimation sets it back
                    // to 1.
                    m_trans.localPosition = new Vector2(m_initPos.x, m_trans.localPosition.y);
                    m_alphaTween.enabled = false;

                    if (m_tweenEndCallBack != null)
                    {
                        m_tweenEndCallBack();
                        m_tweenEndCallBack = null;
                    }
                });
                m_alphaTween.From = 1;
                m_alphaTween.To = 0;
                m_alphaTween.enabled = true;
                m_alphaTween.StopTween();
                m_alphaTween.ResetTween();

            }
        }
        
    }

    public enum ButtonKind
    {
        LoginBonus,
        PossessionItems,

        Help,

        PlayGuide,
        SiteLink,

        Option,
        BulkDownLoad,
        CacheClear,

        ContactUs,
        PurChaseHistory,
        VariousNotation,

        ReturnTitle,

        HandOver,

        Achievement,

        Question,

        SignIn,
    }

    private enum PlatformList{
        Android,
        iOS,
    }


    #region 

    /// <summary>
    /// Active, sorted subset rebuilt by each Setup. Open, Close and the Achievement action index
    /// its last element, so it must hold at least one button.
    /// </summary>
    private List<MenuButton> m_MenuButtonList = new List<MenuButton>();

    [SerializeField]
    private GameObject m_window;

    [SerializeField]
    private InOutAnimation m_inOutAnim;

    [SerializeField]
    private CanvasGroup m_inOutCanvasGroup;

    [SerializeField]
    private List<MenuButton> m_buttonList;

    [SerializeField]
    private MenuParts_ButtonSwitch m_returnButtonSwitch;

    [SerializeField]
    private ObjectBackEventOption m_backKeyOption;

    [SerializeField]
    private UnityEngine.UI.ScrollRect m_ScrollRect;

    [SerializeField]
    private Menu_HandOver m_menuHandOver;

    /// <summary>
    /// When set, the close button and back key call this instead of running Close.
    /// </summary>
    public System.Action SetCallBack { set { m_closeCallBack = value; } }

    [SerializeField]
    private string m_SignInStr;

    private System.Action m_closeCallBack;

    [SerializeField]
    private string m_SignInMessage;

    public enum eButton
    {
        Back,
        ContactUs,
        Terms,
        Rename,
        Credit,
        HandOver,
        Download,
        CacheClear,
        PurChaseHistory,
        Question,
        Max,
    }

    #endregion
    /// <summary>
    /// Anchored position of the first button; each later one sits m_ItemHeight + m_ItemSpace lower.
    /// </summary>
    [Header("メニューボタン設定")]
    [SerializeField]
    Vector2 m_initPos = new Vector2(720, 760);

    [SerializeField]
    float m_ItemHeight = 100;

    [SerializeField]
    float m_ItemSpace = 20;

    [Header("Tween設定")]
    [SerializeField]
    float m_tweenDuration = 0.15f;

    [SerializeField] float m_tweenDlaySpace = 0.05f;


    /// <summary>
    /// MoveByShortcut treats eButton.Max as no shortcut and resets the target to Max after acting
    /// on it.
    /// </summary>
    public eButton ShortCutTarget { get; set; }
    [HideInInspector]
    public eButton m_shortCutTarget = eButton.Max;

    [Space]
    [SerializeField]
    LoginBonus m_LoginBonus;

    /// <summary>
    /// True while a button action runs; further taps are ignored until it clears.
    /// </summary>
    public bool m_isProcess { get; private set; }

    public override IEnumerator Setup()
    {  
        bool isLoginBonus = true;

        m_MenuButtonList.Clear();
        foreach (var button in m_buttonList)
        {
            if (button.m_buttonType == ButtonKind.LoginBonus)
            {
                if (!isLoginBonus)
                {
                    button.isActive = false;
                }
            }
            
            if (button.isActive)
            {
                m_MenuButtonList.Add(button);
            }
        }

        // Sorted order sets both the top-to-bottom layout and the tween delays.
        m_MenuButtonList.Sort(SortNumberCompare);

        yield return null;

        m_window.SetActive(false);
        m_ScrollRect.content.localPosition = Vector2.zero;

        // The height is the item heights plus the gaps between items plus one space above and one
        // below. For example, 5 buttons with height 100 and space 20 give 4*20 + 5*100 + 40 = 620.
        float height = (m_MenuButtonList.Count - 1) * m_ItemSpace + (m_MenuButtonList.Count) * m_ItemHeight + m_ItemSpace * 2f;
        m_ScrollRect.content.sizeDelta = new Vector2(m_ScrollRect.content.sizeDelta.x, height);

        SetupButton();

        yield return base.Setup();
    }

    public override IEnumerator Open()
    {
        m_isProcess = false;

        m_returnButtonSwitch.SetOnListener(OnTapCloseButton);
        
        m_window.SetActive(true);
        yield return new WaitForEndOfFrame();

        m_inOutAnim.Open();

        // The last button has the largest delay and the same duration, so its tween ends last.
        // With 5 buttons and the default timing it ends at 4*0.05 + 0.15 = 0.35 s, and only then
        // do the return button and back key become usable and any shortcut run.
        m_MenuButtonList[m_MenuButtonList.Count - 1].m_tweenEndCallBack = () =>
        {          
            m_returnButtonSwitch.SwitchButton(true);
            m_backKeyOption.onTapBack.AddListener(OnTapCloseButton);

            MoveByShortcut();
        };

        PlayTween(true);

        yield return new WaitForEndOfFrame();
        // Waits for the window's in-animation to finish, then forces the group fully visible.
        yield return new WaitUntil(() => !m_inOutAnim.IsPlaying());
        m_inOutCanvasGroup.alpha = 1;



        yield return base.Open();
    }

    private void OnTapCloseButton()
    {
        if (m_closeCallBack != null)
        {
            m_closeCallBack();
        }
        else
        {
            StartCoroutine(Close());
        }
        
    }

    public override IEnumerator Close()
    {
        m_returnButtonSwitch.SwitchButton(false);
        // Clearing the back key drops the handler Open added, so Open can add it again without
        // duplicates and the back key does nothing during the close.
        m_backKeyOption.onTapBack.RemoveAllListeners();

        bool isTweenAnime = true;

        // isTweenAnime is cleared only by the last, slowest button, so the wait below ends once
        // every button has faded.
        m_MenuButtonList[m_MenuButtonList.Count - 1].m_tweenEndCallBack = () =>
        {
            isTweenAnime = false;
            m_inOutAnim.Close();
        };


        PlayTween(false);
        

        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(() => isTweenAnime == false);

        yield return new WaitForSeconds(0.5f);

        yield return new WaitUntil(() => !m_inOutAnim.IsPlaying());
        m_window.SetActive(false);       

        yield return base.Close();
    }

    public override bool IsActive()
    {
        return m_window.GetActive();
    }

    private int SortNumberCompare(MenuButton button1, MenuButton button2)
    {
        // Negative when button1 should come first. Equal numbers compare as 0, and List.Sort keeps
        // no guaranteed order between them.
        return button1.sortNumber - button2.sortNumber;
    }

    private void SetupButton()
    {
        int i = 0;
        foreach (var menuButton in m_MenuButtonList)
        {
            // With the default m_initPos.y of 760, height 100 and space 20, buttons land at y 760,
            // 640, 520 and so on.
            float posY = m_initPos.y - i++ * (m_ItemHeight + m_ItemSpace);
            menuButton.m_trans.anchoredPosition = new Vector2(m_initPos.x, posY);

            // The lambda captures this iteration's button, so each tap reports its own ButtonKind.
            menuButton.m_buttonSwitch.SetOnListener(() =>
            {
                StartCoroutine(OnClickButton(menuButton.m_buttonType));
            });

        }
    }

    private void PlayTween(bool isJoin)
    {
        int i = 0;
        foreach (var menuButton in m_MenuButtonList)
        {
            // Index 0 starts at once; index i waits i * m_tweenDlaySpace, which is 0.05 s apart by
            // default.
            float dlay = m_tweenDlaySpace * i++;
            menuButton.PlayAnimation(m_tweenDuration, dlay, isJoin);
        }
        
    }

    private IEnumerator OnClickButton(ButtonKind buttonType)
    {
        // A tap while another action is running is dropped.
        if (m_isProcess)
        {
            yield break;
        }
        
        m_isProcess = true;


        // Cases that yield hold m_isProcess until their coroutine finishes. Cases that only show a
        // dialog or start something release it in the same frame.
        switch (buttonType)
        {
            case ButtonKind.LoginBonus:
                m_LoginBonus.Setup(null, true);
                break;

            case ButtonKind.PossessionItems:
                yield return OpenPossessionItems();
                break;

            case ButtonKind.Help:
                WebViewWindow.Instance.Setup();
                yield return WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.Help);
                break;

            case ButtonKind.PlayGuide:
                break;

            case ButtonKind.SiteLink:
                ScrambleDialogUtil.ShowDialog_SiteLink();
                break;

            case ButtonKind.Option:
                ScrambleDialogUtil.ShowDialog_OutGameOption();
                break;

            case ButtonKind.BulkDownLoad:
                yield return BulkDownloadRoutine();
                break;

            case ButtonKind.CacheClear:
                ScrambleDialogUtil.ShowDialog_CacheClear();
                break;

            case ButtonKind.ContactUs:
                {
                    var postData = MakeUserContactPostData();
                    WebViewWindow.Instance.Setup();
                    yield return WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.ContactUs, postData);
                }
                break;

            case ButtonKind.PurChaseHistory:
                yield return OpenPurChaseHistory();
                break;

            case ButtonKind.VariousNotation:
                ScrambleDialogUtil.ShowDialog_VariousNotation();
                break;

            case ButtonKind.ReturnTitle:
                ScrambleDialogUtil.ShowDialog_ReturnTitle();
                break;
                
            // データ引き継ぎ
            case ButtonKind.HandOver:
                yield return m_menuHandOver.Setup();
                yield return m_menuHandOver.Open();
                break;
            // サインインボタン
            case ButtonKind.SignIn:
                // When the user is already signed in, only a message is shown.
                if (AchievementManager.isLogin == false)
                {
                    AchievementManager.Login();
                }
                else
                {
                    AlertMessage.Instance.PlayAlert(m_SignInMessage);
                }
                break;
            // 実績、記録一覧
            case ButtonKind.Achievement:
                // The mask of the last listed button is shown for one second while the achievement
                // view opens.
                m_MenuButtonList[m_MenuButtonList.Count - 1].m_buttonMask.SetActive(true);

                AchievementManager.ShowAchievement();
                yield return new WaitForSeconds(1.0f);

                m_MenuButtonList[m_MenuButtonList.Count - 1].m_buttonMask.SetActive(false);
                break;
            case ButtonKind.Question:
                {
                    WebViewWindow.Instance.Setup();
                    yield return WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.Question);
                }
                break;

        }      

        m_isProcess = false;
    }

    private IEnumerator BulkDownloadRoutine()
    {
        // The code first checks whether downloadable assets exist, and the confirmation dialog
        // appears only when some do.
        yield return DownloadPattern.PreapareExistanceAsset();

        if (DownloadPattern.IsExistenceDownloadAsset)
        {
            ScrambleDialogUtil.ShowDialog_BulkConfirmation();
        }
        else
        {
            ScrambleDialogUtil.ShowCommonDialog_Simple("一括ダウンロード", "ダウンロードするファイルがありません", "閉じる", null, 400);
        }
    }

    private IEnumerator OpenPossessionItems()
    {
        // The connecting indicator stays up through both API calls, and the items are read from
        // ServerDataPool only after both finish.
        Menu_NowLoading.Instance.Setup_Connecting();

        yield return Apis.Api_GetItem();
        yield return Apis.Api_GachaMasterData();

        Menu_NowLoading.Instance.Deactive_Connecting(true);

        var sPool = ServerDataPool.Instance;
        var itemList = sPool.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<Scramble.Game.Master.UserItemData>();

        ScrambleDialogUtil.ShowDialog_PossessionItems(itemList);
    }

    private IEnumerator OpenPurChaseHistory()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_get_purchasehistory();

        // The dialog appears only for non-null data, but the loading indicator is hidden in both
        // cases.
        var data = PurChaseHistoryData.GetData();
        if (data != null)
        {
            ScrambleDialogUtil.ShowDialog_PurChaseHistory(data);
        }
        Menu_NowLoading.Instance.Deactive();
    }

    /// <summary>
    /// Overload for eButton values: when idle, it sets m_isProcess and clears it straight away,
    /// with no action between.
    /// </summary>
    private IEnumerator OnClickButton(eButton buttonType)
    {
        if (m_isProcess)
        {
            yield break;
        }

        m_isProcess = true;

        m_isProcess = false;


    }

    /// <summary>
    /// Linear search of the active list; returns null when the kind is inactive or absent.
    /// </summary>
    private MenuButton GetMenuButton(ButtonKind buttonType)
    {
        foreach (var menuButton in m_MenuButtonList)
        {
            if (menuButton.m_buttonType == buttonType)
            {
                return menuButton;
            }
        }

        return null;
    }

    void MoveByShortcut()
    {
        if (ShortCutTarget == eButton.Max) return;

        OnClickButton(ShortCutTarget);

        ShortCutTarget = eButton.Max;
    }

    /// <summary>
    /// Builds contact form data: tagname is the device UUID, and k is the lowercase hex MD5 of a
    /// fixed prefix joined to that UUID, which is 32 characters for the 16-byte hash.
    /// </summary>
    Dictionary<string, string> MakeUserContactPostData()
    {
        string postName = DeviceManager.GetUUID();
        string firstKey = "CONTACT_KEY_SALT_PLACEHOLDER" + postName;

        byte[] bs = System.Text.Encoding.UTF8.GetBytes(firstKey);

        var md5 = new MD5CryptoServiceProvider();        
        var secondKeyByte = md5.ComputeHash(bs);
        md5.Clear();

        var builder = new System.Text.StringBuilder();
        foreach (byte b in secondKeyByte)
        {
            // The x2 format gives two lowercase hex digits per byte with a leading zero, so 0x0A
            // becomes 0a.
            builder.Append(b.ToString("x2"));
        }

        string secondKey = builder.ToString();

        return new Dictionary<string, string> { { "tagname", postName }, { "k", secondKey } };
    }
}
