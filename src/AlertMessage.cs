/*
 * Shows an alert by writing text into a serialized Text and toggling its own GameObject. One
 * instance is found lazily under a fixed path in the UI hierarchy and cached in a static field for
 * later calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アラート表示用のクラス
/// </summary>
public class AlertMessage : MonoBehaviour
{
    #region Inspector
    /// <summary>
    /// アラート用のテキスト
    /// </summary>
    [SerializeField]
    private Text m_AlertText;
    #endregion Inspector

    private static AlertMessage m_inst;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static AlertMessage Instance
    {
        get
        {
            // The lookup runs whenever the cached field compares equal to null, which for a Unity
            // object also covers a destroyed one, so a destroyed instance is searched for again.
            if (m_inst == null)
            {
                //共生ページに置いているので、そちらから探します。
                m_inst = Main.RootTrans.Find("UIRoot/OverlayCanvas/AlertMessage(Canvas)/AlertMessage").GetComponent<AlertMessage>();
            }
            return m_inst;
        }
    }

    /// <summary>
    /// アラートを表示するメソッド
    /// </summary>
    /// <param name="alertText"></param>
    public void PlayAlert(string alertText)
    {
        this.m_AlertText.text = alertText;
        // Deactivating before activating makes OnEnable fire again on this object and its children
        // for every alert, even one sent while the previous alert is still showing.
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// true:開く　false：閉める
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }
}
