/*
 * Help dialog whose Open only wires the close button so that it closes the dialog through the base
 * dialog's OnClose.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using UnityEngine.UI;
using UnityEngine.Events;
using Scramble.Game.Master;

public class Dialog_ItemTradeHelp : DialogBase
{
    [SerializeField]
    private Button m_closeButton;

    public void Open()
    {
        m_closeButton.onClick.AddListener(() =>
        {
            OnClose(m_closeButton.gameObject);
        });
    }
}
