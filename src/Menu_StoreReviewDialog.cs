/*
 * Runs a two-step store review prompt over a shared back frame. OpneReviewPlease shows the request
 * panel, and OK swaps it for the result panel. Later, No and the result close button hide
 * everything. The singleton and button listeners are set up in Start, so Instance is null until
 * then.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_StoreReviewDialog : MonoBehaviour {

    [SerializeField]
    GameObject m_reviewPleaseObj;

    [SerializeField]
    GameObject m_backFrame;

    [SerializeField]
    Button m_pleaseOKButton;

    [SerializeField]
    Button m_pleaseLaterButton;

    [SerializeField]
    Button m_pleaseNoButton;

    [SerializeField]
    GameObject m_reviewResultObj;

    [SerializeField]
    Button m_resultCloseButton;

    // シングルトンクラス
    [SerializeField]
    static private Menu_StoreReviewDialog m_instance;

    public static Menu_StoreReviewDialog Instance
    {
        get { return m_instance; }
    }

    // Use this for initialization
    private void Start () {
        // シングルトン設定
        if (m_instance != null)
        {
            // A duplicate returns before wiring its buttons, so its buttons do nothing.
            SingletonError.MultipleError(this, true);
            return;
        }
        m_instance = this;

        m_pleaseOKButton.onClick.AddListener(() => OpenResultPlease());
        m_pleaseLaterButton.onClick.AddListener(() => CloseReviewPlease());

        m_pleaseNoButton.onClick.AddListener(() => CloseReviewPlease());

        m_resultCloseButton.onClick.AddListener(() => CloseResultPlease());

        // Only the frame is hidden here; the two panels keep their authored active state.
        m_backFrame.SetActive(false);
    }

    // 最後の処理.
    void OnDestory()
    {
        // シングルトン開放
        if (m_instance == this)
            m_instance = null;
    }

    public void OpneReviewPlease()
    {
        m_backFrame.SetActive(true);
        m_reviewPleaseObj.SetActive(true);
    }

    void CloseReviewPlease()
    {
        m_backFrame.SetActive(false);
        m_reviewPleaseObj.SetActive(false);
    }

    /// <summary>
    /// The back frame stays shown while the request panel is swapped for the result panel.
    /// </summary>
    void OpenResultPlease()
    {
        m_reviewPleaseObj.SetActive(false);

        m_reviewResultObj.SetActive(true);
    }

    /// <summary>
    /// レビューダイアログを閉じます
    /// </summary>
    void CloseResultPlease()
    {
        m_backFrame.SetActive(false);
        m_reviewResultObj.SetActive(false);
    }

}
