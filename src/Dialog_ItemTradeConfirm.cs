/*
 * Fills a trade confirmation dialog from a reward, its point cost and the remaining trade count,
 * then wires its two buttons. Cancel only closes the dialog. OK first passes the item's master id,
 * reward type and display name to the caller's callback, then closes the dialog.
 */
using UnityEngine;
using System;
using CommonLib.UI.UGUILibrary;
using UnityEngine.UI;
using UnityEngine.Events;
using Scramble.Game.Master;

public class Dialog_ItemTradeConfirm : DialogBase
{
    [SerializeField]
    private MenuParts_ItemIcon m_itemIcon;
    
    [SerializeField]
    private Text m_itemText;

    [SerializeField]
    private Text m_message;

    [SerializeField]
    private Text m_tradeNum;

    [SerializeField]
    private Text m_tradeAfterNum;

    [SerializeField]
    private Text m_noneLimitText;

    [SerializeField]
    private Image m_arrow;

    [SerializeField]
    private Button m_cancelButton;

    [SerializeField]
    private Button m_okButton;

    public void Open(RewardMasterData.eRewardType type, int master_id, int quantity, int needPoint, string pointName, int tradeNum, Action<int, RewardMasterData.eRewardType, string> okClickedAction)
    {
        m_itemIcon.SetupWithRewardType(type, master_id, quantity);

        m_itemText.text = m_itemIcon.ItemNameWithQuantity;

        // The label's current text is the format template, with {0} taking the point name and {1}
        // the needed points. The formatted result replaces that template.
        m_message.text = string.Format(m_message.text, pointName, needPoint.ToString());

        // A negative count means no limit: only the no-limit label is shown, and the arrow and
        // both counts are hidden.
        if (tradeNum < 0)
        {
            m_noneLimitText.gameObject.SetActive(true);
            m_arrow.gameObject.SetActive(false);
            m_tradeNum.gameObject.SetActive(false);
            m_tradeAfterNum.gameObject.SetActive(false);
        }
        else
        {
            // Shows the count before and after this trade, e.g. a count of 3 shows 3 and then 2.
            m_tradeNum.text = tradeNum.ToString();
            m_tradeAfterNum.text = (tradeNum - 1).ToString();
        }
        
        m_cancelButton.onClick.AddListener(() => { OnClose(m_cancelButton.gameObject); });
        m_okButton.onClick.AddListener(() =>
        {
            // The callback is optional; the dialog closes whether or not one was given.
            if (okClickedAction != null)
            {
                okClickedAction(master_id, type, m_itemIcon.ItemNameWithQuantity);
            }

            OnClose(m_okButton.gameObject);
        });
    }
}
