/*
 * Shows a read-only premium login detail dialog. Open fills the scroll view from one gacha
 * passport record, wires the close button to OnClose, and calls Init.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Lib.UGUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class Dialog_PremiumLoginDetail : DialogBase
{
    #region public

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open( ShopGachaPassportData data )
    {
        // The listener is added on every Open call, so reopening the same instance adds another
        // one.
        m_closeButton.onClick.AddListener(() =>
        {
            OnClose(m_closeButton.gameObject);
        });

        m_scrollView.InitializeList(data);

        Init();
    }

    #endregion

    #region not public

    [SerializeField]
    private Button              m_closeButton;
    [SerializeField]
    private PremiumLoginScrollView m_scrollView;

    /// <summary>
    /// 開始.
    /// </summary>
    private void Start()
    {

    }

    #endregion
}
