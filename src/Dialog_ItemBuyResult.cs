/*
 * Shows the result of a purchase or grant by filling placeholder tokens in the existing title and
 * message text, then wiring the close button and back key. Each Open overload replaces the "商品名"
 * token with the item name and the "mm" token with a quantity or nothing. It then attaches
 * listeners that run the optional callback before OnClose, and calls Init last. The overloads
 * differ only in extra presentation: one enlarges the panel for a limit-over notice, and one
 * rewrites purchase wording as receipt wording for free grants.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Scene;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Device;
using Scramble.Game.Common;

public class Dialog_ItemBuyResult : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    private Text m_titleText = null;

    [SerializeField]
    private Text m_messageText = null; 
     
    [SerializeField]
    private Button m_closeButton = null;

    [SerializeField]
    private ObjectBackEventOption m_backKeyOption = null;

    [SerializeField]
    private GameObject m_limitOverObj = null;

    [SerializeField]
    private RectTransform m_rectTrans = null;

    [SerializeField]
    private Vector2 m_limitOverSize;

    [SerializeField]
    private string m_gotStr = "入手";

    [SerializeField]
    private string m_boughtStr = "購入";

    // Use this for initialization
    void Start()
    {
    }

    public void Open(string itemname = "商品名", int count = 0, string unit = "", Action closeCallBack = null)
    {
        m_messageText.text = m_messageText.text.Replace("商品名", itemname);

        // A count of 0 or 1 removes the "mm" token entirely; otherwise count and unit are
        // concatenated, so count 3 with unit "個" inserts "3個".
        if (count <= 1)
        {
            m_messageText.text = m_messageText.text.Replace("mm", string.Empty);
        }
        else
        {
            m_messageText.text = m_messageText.text.Replace("mm", count + unit);
        }

        // The callback runs before OnClose, and the back-key listener below repeats the same
        // order, so both exits behave alike.
        m_closeButton.onClick.AddListener(() =>
        {
            if (closeCallBack != null)
            {
                closeCallBack();
            }
            this.OnClose(m_closeButton.gameObject);
        });

        m_backKeyOption.onTapBack.AddListener(() =>
        {
            if (closeCallBack != null)
            {
                closeCallBack();
            }
            this.OnClose(m_closeButton.gameObject);
        });

        Init();
    }

    /// <summary>
    /// ガチャチケット増加時の処理なので少し取り回しが悪いがガチャチケット用
    /// </summary>
    public void Open(string itemname = "商品名", bool isLimitOver = false, Action closeCallBack = null)
    {
        m_messageText.text = m_messageText.text.Replace("商品名", itemname);

        // This overload takes no count, so the quantity token is always removed.
        m_messageText.text = m_messageText.text.Replace("mm", string.Empty);

        // Only when isLimitOver is set is the panel resized to m_limitOverSize and the limit-over
        // object shown; otherwise size and visibility stay as they were.
        if(isLimitOver)
        {
            m_rectTrans.sizeDelta = m_limitOverSize;
            m_limitOverObj.SetActive(true);
        }

        m_closeButton.onClick.AddListener(() =>
        {
            if (closeCallBack != null)
            {
                closeCallBack();
            }
            this.OnClose(m_closeButton.gameObject);
        });

        m_backKeyOption.onTapBack.AddListener(() =>
        {
            if (closeCallBack != null)
            {
                closeCallBack();
            }
            this.OnClose(m_closeButton.gameObject);
        });

        Init();
    }
    
    /// <summary>
    /// 配布用 0の時は表示をなくす用に
    /// </summary>
    public void Open (string name, int count, string unit = "", bool isFree = false, Action closeCallBack = null)
    {
        m_messageText.text = m_messageText.text.Replace("商品名", name);

        if (count <= 1)
        {
            m_messageText.text = m_messageText.text.Replace("mm", string.Empty);
        }
        else
        {
            m_messageText.text = m_messageText.text.Replace("mm", count + unit);
        }

        // With isFree, every occurrence of m_boughtStr in message and title becomes m_gotStr,
        // after the quantity has already been substituted.
        if (isFree)
        {
            m_messageText.text = m_messageText.text.Replace(m_boughtStr, m_gotStr);
            m_titleText.text = m_titleText.text.Replace(m_boughtStr, m_gotStr);
        }

        m_closeButton.onClick.AddListener(() =>
        {
            if(closeCallBack != null)
            {
                closeCallBack();
            }

            this.OnClose(m_closeButton.gameObject);
        });

        // This overload hooks the back event through the inherited BackEventOptionBase rather than
        // m_backKeyOption.
        this.BackEventOptionBase.onTapBack.AddListener(() =>
        {
            if (closeCallBack != null)
            {
                closeCallBack();
            }

            this.OnClose(m_closeButton.gameObject);
        });

        Init();
    }
}
