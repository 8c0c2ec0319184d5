/*
 * Singleton MonoBehaviour that shows a page in an in-game web view window. Setup must run first to
 * prepare the manager and the close button. VisibleWindow then loads the URL behind the connecting
 * indicator, shows the window, and waits until CloseWindow lowers m_isOpenWindow before it closes
 * the view, clears its cache and hides the window. URLs and titles come from the serialized
 * m_windowTitleList, looked up by eUrlId with placeholders replaced. Page messages reach
 * JsCallback, which starts the handover redirect for "CallHandOver" and passes every message to
 * the callback set with SetJsCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.WebView;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Common;

/// <summary>
/// WebView使用のウィンドウ表示
/// </summary>
public class WebViewWindow : MonoBehaviour
{
	//種類ごとのURL-値
	[System.Serializable]
	public enum eUrlId
	{
		/// <summary>
		/// Each value is matched against the m_pageType entries; a value with no entry gets an
		/// empty URL and an empty title.
		/// </summary>
		OfficialSite = 0,
		InfoList,
		InfoDetail,
		Credit,
		TermOfUse,
		ContactUs,
		Ranking,
		Handover,
		Twitter,
		DALTALORIcon,
		RankingSTG,
		InfoListDev,
		ShopTokusyo,
		ShopShikin,
		Opinions,
		TakeOver,
		HowToCard,
		Help,
		GachaDetail,
		QuestDetail,
		GuildEventDetail,
		Question,
		StoreReview,
		RateBattle,
		RateBattleSeasonSystem,
		EventBattleDetail,
		HelpColiseum,
		Max = 999
	}

    /// <summary>
    /// Serialized row that maps a page type to its window title and URL template; the template may
    /// hold the %API_SERVER_DOMAIN% and %USER_ID% placeholders.
    /// </summary>
    [System.Serializable]
    public class WindowTitle 
    {
        public WebViewWindow.eUrlId m_pageType;
        public string m_title;
        public string m_url;
    };

    /// <summary>
    /// MakeUrlWithParam replaces this with the first UserData id.
    /// </summary>
    private const string REPLACE_STRING_USER_ID = "%USER_ID%";

	//WebviewManagerのポインタ
	[SerializeField]
	private WebViewManager m_webViewManager;
	[SerializeField]
	private GameObject m_windowRoot;
	//Windowの名前
	[SerializeField]
	private Text m_windowTitle;
    //クローズボタンの使い回し用。特殊なものだとこいつがあかん
	[SerializeField]
	private MenuParts_ButtonSwitch m_closeButton;
    [SerializeField]
    private WebViewCheckBox m_checkBox;
    [SerializeField]
    private List<WindowTitle> m_windowTitleList;

    /// <summary>
    /// Set at the start of VisibleWindow and cleared by CloseWindow; it blocks a second open and
    /// ends the coroutine's wait.
    /// </summary>
    public bool m_isOpenWindow { get; private set; }
    /// <summary>
    /// Returns false when no checkbox is assigned.
    /// </summary>
    public bool IsChecked
    {
        get
        {
            if (m_checkBox != null)
            {
                return m_checkBox.isChecked;
            }
            return false;
        }
    }

	private System.Action<string> m_jsCallBack;
    /// <summary>
    /// Becomes true only after the page has loaded and the window is shown, so close presses during
    /// loading are ignored.
    /// </summary>
    private bool m_isOpenComplete;

    private static WebViewWindow m_instance;
    public static WebViewWindow Instance { get { return m_instance; } }

    /// <summary>
    /// A second instance is reported to SingletonError and does not replace the first.
    /// </summary>
    private void Awake()
    {
        if (m_instance != null)
        {
            SingletonError.MultipleError(this, true);
            return;
        }
        m_instance = this;
    }

    /// <summary>
    /// Clears the instance only if it is this one, so destroying a duplicate leaves the registered
    /// window reachable.
    /// </summary>
    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// 起動時処理
    /// </summary>
    public void Setup()
    {
		// The manager is used without a null check here, so it must be assigned.
		m_webViewManager.Setup();
        if (m_closeButton != null)
        {
            m_closeButton.SetOnListener(CloseWindow);
        }
        if (m_checkBox != null)
        {
            // The checkbox starts hidden; SetupCheckbox shows it for the next opening.
            m_checkBox.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// CheckBoxオブジェクトのセットアップ。
    /// この後SetCallbackしてページをロードすれば使えます。
    /// </summary>
    public void SetupCheckbox()
    {
        if (m_checkBox != null)
        {
            m_checkBox.Setup();
            m_checkBox.gameObject.SetActive(true);
        }
    }

    public void SetJsCallback(System.Action<string> callback)
    {
        m_jsCallBack = callback;
    }

    /// <summary>
    /// Only lowers the flag; VisibleWindow does the teardown after its wait resumes.
    /// </summary>
    public void CloseWindow()
    {
        if (m_isOpenComplete == true)
        {
            //フラグを立てるだけ。閉じる事はしない
            m_isOpenWindow = false;
        }
    }
    
	/// <summary>
    /// ウィンドウを表示するコルーチン
    /// </summary>
    public IEnumerator VisibleWindow(eUrlId access, Dictionary<string, string> postData = null)
    {
        // If the id has no entry, GetUrl passes an empty string on.
        yield return VisibleWindow(access, GetUrl(access), postData);
    }

    public IEnumerator VisibleWindow(eUrlId access, string url, Dictionary<string, string> postData = null)
    {
        // Returns at once when already open, so the caller does not wait for this window.
        if (m_isOpenWindow == true)
        {
            yield break;
        }

        m_isOpenWindow = true;

        //アクティブに依存する者じゃないので、短絡してると止まるので
        //再度有効化
        WebViewManager.m_canReceiveBackkeyInput = false;

		if (m_webViewManager == null)
        {
			yield break;
		}

		Menu_NowLoading.Instance.Setup_Connecting();
		m_webViewManager.SetJSCallback(JsCallback);
		yield return m_webViewManager.LoadWebView(url, postData);
		Menu_NowLoading.Instance.Deactive_Connecting(true);


        VisibleWindowTitleObject(access);
		m_windowRoot.SetActive(true);
		m_webViewManager.SetVisibilityWebView(true);
        m_isOpenComplete = true;
        WebViewManager.m_canReceiveBackkeyInput = true;

		//閉じるボタンが押されるまで待機する
		yield return new WaitUntil(() => !m_isOpenWindow);
        //ブラウザを閉じる処理
        m_webViewManager.CloseWebView();
        //クッキー情報などをクリア、
        m_webViewManager.ClearCashe();
		// The view is closed and its cookies cleared before the root is hidden.
		m_windowRoot.SetActive(false);

        //明示的に消しておく。あとは次回起動したときにSetupで付ける処理が動く
        if (m_checkBox != null)
        {
            m_checkBox.gameObject.SetActive(false);
        }

        // Reset so that CloseWindow is ignored until the next open finishes loading.
        m_isOpenComplete = false;
    }

    public IEnumerator OpenByBrowser(eUrlId access)
    {
        yield return OpenByBrowser(GetUrl(access));
    }
    public IEnumerator OpenByBrowser(string access)
    {
        yield return m_webViewManager.OpenByBrowser(access, null);
    }

    /// <summary>
    /// Jsからの呼び出しを受け取り、実処理を起動する為のポイントとなる関数
    /// </summary>
    public void JsCallback(string str)
    {
        // The handover redirect starts on this object, and the same message is still forwarded to
        // m_jsCallBack.
        if (str == "CallHandOver")
        {
            StartCoroutine(Menu_HandOver.RedirectWebView());
        }
        if (m_jsCallBack != null)
        {
            m_jsCallBack(str);
        }
    }

    /// <summary>
    /// 再リダイレクト用(ハンドオーバーで使用)
    /// </summary>
    public IEnumerator RedirectWebView(eUrlId access, string url, Dictionary<string, string> postData = null)
    {
        // If the window is not open, this runs the full VisibleWindow and does not return until
        // that window is closed.
        if (m_isOpenWindow == false)
        {
            yield return VisibleWindow(access, url, postData);
            //何かのバグで起動していなかった時用(起動処理内でWebViewレンダリングする為、ここで返す必要あり)
            yield break;
        }

        if (m_webViewManager == null)
        {
            yield break;
        }
        // The open window is reused: both flags stay set, so the outer VisibleWindow keeps waiting
        // for CloseWindow.
        m_webViewManager.CloseWebView();
		Menu_NowLoading.Instance.Setup_Connecting();
		m_webViewManager.SetJSCallback(JsCallback);
		yield return m_webViewManager.LoadWebView(url, postData);
		Menu_NowLoading.Instance.Deactive_Connecting(true);
        VisibleWindowTitleObject(access);
        m_webViewManager.SetVisibilityWebView(true);
    }


    /// <summary>
    /// The first matching entry wins; with none, the title is emptied.
    /// </summary>
    void VisibleWindowTitleObject(eUrlId type)
    {
        foreach (WindowTitle data in m_windowTitleList)
        {
            if (data.m_pageType == type)
            {
                m_windowTitle.text = data.m_title;
                return;
            }
        }
        m_windowTitle.text = string.Empty;
    }


    //Windowで設定したEnumタイプからURLに変換する
    public string GetUrl(eUrlId type)
    {
        foreach (WindowTitle data in m_windowTitleList)
        {
            string url = data.m_url;
            if (data.m_pageType == type)
            {
                if (url.IndexOf("%API_SERVER_DOMAIN%") != -1)
                {
                    url = url.Replace("%API_SERVER_DOMAIN%", Main.SelectServerURL.ApiServer);
                    if (!CheckForceHttpsDomain(url))
                    {
                        url = url.Replace("https://", ServerURL.GetWebViewHTTPHead());
                    }
                }

                return url;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 指定Valueで引いて、参照するURLを取得するやつ
    /// </summary>
    public IEnumerator DispWebView(eUrlId access, string value)
    {
        AbstractList webViewPageList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.WebViewPageMasterData);
        // Finds the page master entry whose page_name equals value and loads its file_name from
        // the static pages.
        WebViewPageData webViewPage = webViewPageList.Search("page_name", value) as WebViewPageData;
        yield return DispWebViewExecution(access, webViewPage.file_name);
    }

    //重複処理になってしまうので実際のwebview表示処理
    public IEnumerator DispWebViewExecution(eUrlId access)
    {
        // Setup hides the checkbox again, which undoes any SetupCheckbox made before this call.
        Setup();

        // The URL is contract_url from the first API config entry; the call stops if that entry is
        // not APIConfigResponseData.
        APIConfigResponseData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.APIConfigResponseData).First() as APIConfigResponseData;
        if (data == null)
        {
            yield break;
        }

        string url = data.contract_url;
        yield return VisibleWindow(access, url);
    }

    public IEnumerator DispWebViewExecution(eUrlId access, string fileName)
    {
        Setup();
     
        // Builds fileServer + "/static_pages/" + fileName.
        string url = Main.SelectServerURL.fileServer + "/static_pages/" + fileName;
      
        yield return VisibleWindow(access, url);
    }

    /// <summary>
    /// WebViewにパラメータを付与する必要があるパターンのURL作成用
    /// </summary>
    public string MakeUrlWithParam(eUrlId type, bool isReplaceUserId = true)
    {
        return MakeUrlWithParam(GetUrl(type), isReplaceUserId);
    }

    public string MakeUrlWithParam(string baseUrl, bool isReplaceUserId = true)
    {
        string output = baseUrl;
        // When this is false, the URL is returned unchanged.
        if (isReplaceUserId == true)
        {
            UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            output = output.Replace(REPLACE_STRING_USER_ID, userData.id.ToString());
        }

        return output;
    }


    /// <summary>
    /// 強制的にHTTPSにするドメインリスト
    /// 上から下にシーケンチャルに追加する為、都度末尾に追加
    /// </summary>
    public static bool CheckForceHttpsDomain(string urlSting) 
    {
        // Returns true if the URL contains either of the two listed https prefixes anywhere;
        // GetUrl keeps https for those.
        bool isForceHttps = false;

        if (urlSting.Contains("https://forms.example"))
        {
            isForceHttps = true;
        }

        if (urlSting.Contains("https://support.example"))
        {
            isForceHttps = true;
        }

        return isForceHttps;
    }
   
}
