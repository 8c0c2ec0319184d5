/*
 * Shows the contents of a shop pack in a scroll view; Open wires the close listener, fills the
 * list from the pack data and then calls Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Common;

public class Dialog_PackDetail : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    private Button m_closeBiutton = null;

    [SerializeField]
    private PackDetailScrollView m_scrollView = null;

    // Use this for initialization
    void Start()
    {

    }

    public void Open (ShopPackData data)
    {
        m_closeBiutton.onClick.AddListener(() =>
        {
            this.OnClose(m_closeBiutton.gameObject);
        });

        m_scrollView.InitializeList(data);

        Init();
    }
}
