/*
 * Runs one overlay that covers the screen during loading. It can show a plain now-loading image, a
 * connecting indicator, a tips panel created from a prefab, or a download gauge that stands alone
 * or sits inside the tips panel. SetupBase shows the overlay, places it under the dialog root just
 * below the error dialog, and turns off the back button. Every setup call runs SetupBase, except
 * that Setup_Downloading skips it when the overlay is already active. Deactive reverses this,
 * removing the tips panel first if one exists. m_isLoading records whether the now-loading image
 * should come back when a connecting phase ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Util;

public class Menu_NowLoading : MonoBehaviour
{
    [SerializeField] GameObject m_nowLoading;
    [SerializeField] GameObject m_connecting;
    [SerializeField] CanvasGroup m_nowLoadingImage;
    [SerializeField] CanvasGroup m_connectingImage;
    [SerializeField] GameObject m_tipsObj;
    [SerializeField] GameObject m_downloadingObj;
    /// <summary>
    /// Both panels are created from their prefabs the first time they are needed and reused while
    /// they exist.
    /// </summary>
    private Menu_Tips m_tips;
    private Menu_Downloading m_downloading;
    /// <summary>
    /// Set by Setup_NowLoading and cleared only when Deactive hides the overlay.
    /// </summary>
    private bool m_isLoading;
    private static Menu_NowLoading m_instance; // シングルトンクラス

    /// <summary>
    /// シングルトン.
    /// </summary>
    public static Menu_NowLoading Instance
    {
        get { return m_instance; }
    }

    public Menu_Downloading downloading
    {
        get
        {
            return m_downloading;
        }
    }

    /// <summary>
    /// Reads the gauge inside the tips panel when one exists, otherwise the standalone gauge,
    /// otherwise 0; the setter does nothing when neither exists.
    /// </summary>
    public int max
    {
        get
        {
            if ( m_tips != null ) {
                return m_tips.downloading.gauge.max;
            } else if ( m_downloading != null ) {
                return m_downloading.gauge.max;
            }
            return 0;
        }
        set
        {
            if ( m_tips != null ) {
                m_tips.downloading.gauge.max = value;
            } else if ( m_downloading != null ) {
                m_downloading.gauge.max = value;
            }
        }
    }

    /// <summary>
    /// Uses the same order as max: tips panel gauge, then standalone gauge.
    /// </summary>
    public int now
    {
        get
        {
            if ( m_tips != null ) {
                return m_tips.downloading.gauge.now;
            } else if ( m_downloading != null ) {
                return m_downloading.gauge.now;
            }
            return 0;
        }
        set
        {
            if ( m_tips != null ) {
                m_tips.downloading.gauge.now = value;
            } else if ( m_downloading != null ) {
                m_downloading.gauge.now = value;
            }
        }
    }

    /// <summary>
    /// ロード中かどうか.
    /// </summary>
    public bool isLoading
    {
        get { return m_isLoading; }
    }

    /// <summary>
    /// 無効化させます.
    /// </summary>
    public void Deactive( bool useFade = true )
    {
        if ( useFade ) {
            FadeManager.Instance.FadeIn();

        }

        // With a tips panel, the coroutine waits for it to disappear and destroys it, then calls
        // Deactive again. That second pass takes the else branch and hides the overlay.
        if ( m_tips != null ) {
            StartCoroutine( Deactive_Tips() );
        } else {
            // Unity's overloaded equality makes this true for a destroyed component, which returns
            // before touching gameObject.
            if ( this == null ) {
                return;
            }

            gameObject.SetActive( false );
            m_isLoading = false;
            Scramble.Game.Common.BackEventListenerComponent.isBackButtonEnabled = true;
        }
    }

    /// <summary>
    /// 無効化させます（接続中）.
    /// </summary>
    public void Deactive_Connecting( bool useFade = true )
    {
        m_connecting.SetActive( false );
        // If a now-loading phase started before this connecting phase, it is restored instead of
        // closing the overlay.
        if ( m_isLoading ) {
            Setup_NowLoading();
        } else {
            Deactive(useFade);
        }
    }

    /// <summary>
    /// ロード中表示.
    /// </summary>
    public void Setup_NowLoading()
    {
        SetupBase();
        m_nowLoadingImage.alpha = 1;
        m_nowLoading.SetActive( true );

        m_isLoading = true;
    }

    /// <summary>
    /// 接続中表示.
    /// </summary>
    public void Setup_Connecting()
    {
        // m_isLoading is not set here, so ending the connection closes the overlay unless a
        // now-loading phase was already running.
        SetupBase();
        m_connectingImage.alpha = 1;
        m_connecting.SetActive( true );
    }

    /// <summary>
    /// Tips付きロード.
    /// </summary>
    public void Setup_Tips( Scramble.Game.Master.TipsMasterData.TipsArea tipsArea, Scramble.Game.Master.TipsMasterData.TipsConditionType type = Scramble.Game.Master.TipsMasterData.TipsConditionType.None, int conditionId = 0 )
    {
        SetupBase();
        // The existing tips panel is reused; a new one is created only when none exists.
        var obj = ( m_tips == null ) ? (GameObject)Instantiate( m_tipsObj ) : m_tips.gameObject;
        UGUIUtil.BindTransform( transform, obj.transform );
        m_tips = obj.GetComponent< Menu_Tips >();

        var t = m_tips.transform as RectTransform;
        // Zeroing both offsets puts the panel's edges exactly on its anchors.
        t.offsetMin = Vector2.zero;
        t.offsetMax = Vector2.zero;

        m_tips.Setup( tipsArea, type, conditionId );
    }

    /// <summary>
    /// Tips付きロード.
    /// </summary>
    public void Setup_TipsWithID(int tipsId)
    {
        SetupBase();
        var obj = (m_tips == null) ? (GameObject)Instantiate(m_tipsObj) : m_tips.gameObject;
        UGUIUtil.BindTransform(transform, obj.transform);
        m_tips = obj.GetComponent<Menu_Tips>();

        var t = m_tips.transform as RectTransform;
        t.offsetMin = Vector2.zero;
        t.offsetMax = Vector2.zero;

        m_tips.Setup(tipsId);
    }

    /// <summary>
    /// ダウンロード進捗表示.
    /// </summary>
    public void Setup_Downloading()
    {
        // An overlay that is already shown keeps its parent, sibling order and back-button state.
        if ( !gameObject.activeSelf ) {
            SetupBase();
        }

        // The base images are hidden by alpha while progress shows; Deactive_Downloading sets them
        // back to 1.
        m_nowLoadingImage.alpha = 0;
        m_connectingImage.alpha = 0;

        // Without tips, the gauge is a full child of the overlay. With tips, it is nested in the
        // tips panel and registered there as miniDownloading, and the panel's own now-loading part
        // is hidden.
        if ( m_tips == null ) {
            var obj = ( m_downloading == null ) ? (GameObject)Instantiate( m_downloadingObj ) : m_downloading.gameObject;
            UGUIUtil.BindTransform( transform, obj.transform );
            m_downloading = obj.GetComponent< Menu_Downloading >();
            m_downloading.Setup( true );
        } else {
        var obj = ( m_downloading == null ) ? (GameObject)Instantiate( m_downloadingObj ) : m_downloading.gameObject;
            UGUIUtil.BindTransform( m_tips.transform, obj.transform );
            m_downloading = obj.GetComponent< Menu_Downloading >();
            m_tips.miniDownloading = m_downloading;
            m_downloading.Setup( false );
            m_tips.downloading.nowLoading.SetActive( false );
        }
    }

    /// <summary>
    /// Tips付きロードを無効化させます.
    /// </summary>
    public IEnumerator Deactive_Tips()
    {
        if ( m_tips == null ) {
            yield break;
        }

        yield return m_tips.Deactive();

        while ( m_tips.gameObject.GetActive() ) {
            yield return null;
        }

        Destroy( m_tips.gameObject );
        m_tips = null;

        Deactive();
    }

    /// <summary>
    /// ダウンロード進捗表示を無効化させます.
    /// </summary>
    public IEnumerator Deactive_Downloading()
    {
        if ( m_downloading == null ) {
            yield break;
        }

        if ( m_tips != null ) {
            m_tips.downloading.nowLoading.SetActive( true );
        }
        yield return m_downloading.Deactive();
        m_nowLoadingImage.alpha = 1;
        m_connectingImage.alpha = 1;

        if ( m_tips == null ) {
            Destroy( m_downloading.gameObject );
        }
        m_downloading = null;

        if ( !m_isLoading ) {
            Deactive();
        }
    }

    /// <summary>
    /// Destroys both panels at once with no exit animation; the overlay itself stays shown.
    /// </summary>
    public void Destroy_DownloadingAndTips()
    {
        if ( m_downloading ) {
            Destroy( m_downloading.gameObject );
            m_downloading = null;
        }
        if ( m_tips ) {
            Destroy( m_tips.gameObject );
            m_tips = null;
        }
    }

    private void SetupBase()
    {
        gameObject.SetActive( true );
        m_nowLoading.SetActive( false );
        m_connecting.SetActive( false );
        Scramble.Game.Common.BackEventListenerComponent.isBackButtonEnabled = false;

        

        // Sibling order sets draw order in uGUI. Index 49 for the overlay and 50 for the error
        // dialog keep error messages drawn above loading screens.
        transform.SetParent( CommonLib.UI.UGUILibrary.DialogManager.Instance.dialogUIRoot.transform, false );
        transform.SetSiblingIndex( 49 );
        if ( CommonLib.UI.UGUILibrary.DialogManager.Instance.errorDialog != null ) {
            CommonLib.UI.UGUILibrary.DialogManager.Instance.errorDialog.transform.SetSiblingIndex( 50 );
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    void Awake()
    {
        // シングルトン設定
        if ( m_instance != null ) {
            SingletonError.MultipleError( this, true );
            return;
        }
        m_instance = this;

        // Starts hidden without a fade; m_tips is null here, so the direct hide path runs.
        Deactive( false );
    }

    /// <summary>
    /// 最後の処理.
    /// </summary>
    void OnDestroy()
    {
        // シングルトン開放
        if ( m_instance == this ) {
            m_instance = null;
        }
    }
}
