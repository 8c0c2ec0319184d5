/*
 * Shared reward popup: Open fills the three texts, shows only the decoration whose index equals
 * the eType value, stores the callback and plays the open animation. The close button runs Close,
 * which deactivates the popup after its animation and then invokes the stored callback;
 * BingoMission uses that callback to send its next FSM event.
 */
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;

public class BingoRewardPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_Accessories = null; // Popupの装飾先オブジェクト

    [SerializeField]
    private Button m_CloseButton = null; //Close Button

    // 表示コンテンツ用のテキスト
    [SerializeField]
    private Text m_TitleText = null;
    [SerializeField]
    private Text m_ContentsText = null;
    [SerializeField]
    private Text m_RewardText = null;

    private System.Action m_CloseCallBack = null;

    [SerializeField]
    private PopupAnim m_PopupAnim = null;

    private void Start()
    {
        m_CloseButton.onClick.AddListener(Close);
    }

    /// <summary>ポップアップを開く</summary>
    /// <param name="openType"></param>
    /// <param name="titleText"></param>
    /// <param name="contentsText"></param>
    /// <param name="rewardText"></param>
    /// <param name="closeCallBack">ポップアップを閉じた時に呼ばれるコールバック</param>
    public void Open(eType openType, string titleText, string contentsText, string rewardText, System.Action closeCallBack)
    {
        m_PopupAnim.Open(null);
        gameObject.SetActive(true);

        m_CloseCallBack = closeCallBack;

        m_TitleText.text = titleText;

        m_ContentsText.text = contentsText;

        m_RewardText.text = rewardText;

        for (int i = 0; i < m_Accessories.Length; i++)
        {
            // m_Accessories must follow eType order; LineClear, for example, activates element 1.
            m_Accessories[i].SetActive(i == (int)openType);
        }

    }
    public void Close()
    {
        m_PopupAnim.Close(() =>
        {
            gameObject.SetActive(false);
            m_CloseCallBack?.Invoke();
        });
    }

    /// <summary>Popupの装飾の種類</summary>
    public enum eType
    {
        NodeClear = 0,  //ノードクリア
        LineClear,      //列クリア
        AllClear,       //シートクリア

        TextOnly        // テキストのみ（次のシート解放時など）
    }
}
