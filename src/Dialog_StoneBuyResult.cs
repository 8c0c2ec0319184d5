/*
 * Shows the outcome of a stone purchase by choosing a title and message for each PurchaseManager
 * result, then wires the close button. The optional close callback is kept only for SUCCESS and
 * RESTORED, so FAILED and CANCELED close with no follow-up action. Any other result leaves the
 * texts as laid out in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皇石の購入終了通知
/// </summary>
public class Dialog_StoneBuyResult : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    Text m_titleText;

    [SerializeField]
    Text m_messageText;

    [SerializeField]
    Button m_closeButton;

    public void Open(PurchaseManager.PURCHASE_RESULT result, int id = 0,System.Action closeCallback=null)
    {
        switch (result)
        {
            case PurchaseManager.PURCHASE_RESULT.SUCCESS:
                m_messageText.text = "購入に成功しました。";
                m_titleText.text = "購入成功";
                if (closeCallback != null)
                {
                    this.OnCloseCompleteCallback = closeCallback;
                }
                break;
            case PurchaseManager.PURCHASE_RESULT.FAILED:
                m_messageText.text = "購入に失敗しました。";
                m_titleText.text = "購入失敗";
                break;
            case PurchaseManager.PURCHASE_RESULT.CANCELED:
                m_messageText.text = "購入をキャンセルしました。";
                m_titleText.text = "購入キャンセル";
                break;
            case PurchaseManager.PURCHASE_RESULT.RESTORED:
                // This branch covers an earlier purchase that did not end normally, was processed
                // again and then completed.
                m_messageText.text = "前回の購入が正常終了しなかったため再度購入処理を行い、\n正常に購入が完了しました。";
                m_titleText.text = "購入結果";
                if (closeCallback != null)
                {
                    this.OnCloseCompleteCallback = closeCallback;
                }
                break;
        }
        m_closeButton.onClick.AddListener(() =>
        {
            this.OnClose(m_closeButton.gameObject);
        });
    }
}
