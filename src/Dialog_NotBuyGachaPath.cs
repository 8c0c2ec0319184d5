/*
 * Tells the player a monthly pass cannot be bought yet, filling the remaining count and time into
 * the existing text. The simple Open only sets the count. The passport overload also stores the
 * remaining time, and for pass_type 1 or 2 rewrites the item name, the title wording and the icon.
 * Update then reformats the stored time every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;

/// <summary>
/// 月間パスの上限に達している時に表示する
/// </summary>
public class Dialog_NotBuyGachaPath : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    private ScrambleImage m_itemIcon = null;

    [SerializeField]
    private Text m_remainingTitleText = null;

    [SerializeField]
    private Text m_remainingNumberText = null;

    [SerializeField]
    private Text m_remainingTimeText = null;

    [SerializeField]
    private Text m_messageText = null;

    [SerializeField]
    private Button m_closeButton = null;

    /// <summary>
    /// Set only by the passport overload; stays 0 when the simple Open is used.
    /// </summary>
    private long m_remainingTime = 0;

    // Use this for initialization
    void Start()
    {

    }

    public void Open(int remainingcount = 0)
    {
        // Replace swaps every "n" in the text, not just the first one.
        m_remainingNumberText.text = m_remainingNumberText.text.Replace("n", remainingcount.ToString());

        m_closeButton.onClick.AddListener(() =>
        {
            this.OnClose(m_closeButton.gameObject);
        });

        Init();
    }

    public void Open(ShopGachaPassportData data, int remainingCount, long remainingTime)
    {
        m_remainingNumberText.text = m_remainingNumberText.text.Replace("n", remainingCount.ToString());

        m_remainingTime = remainingTime;

        // pass_typeがガチャ
        if (data.pass.pass_type == 1)
        {
            m_messageText.text = m_messageText.text.Replace("アイテム名", "ガチャパス");

            m_remainingTitleText.text = m_remainingTitleText.text.Replace("の", "回");

            m_itemIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_0006", typeof(Sprite)) as Sprite;
        }
        // ログイン
        else if (data.pass.pass_type == 2)
        {
            m_messageText.text = m_messageText.text.Replace("アイテム名", data.name);

            m_remainingTitleText.text = m_remainingTitleText.text.Replace("の", "ログイン");

            m_itemIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/icon_item_0007", typeof(Sprite)) as Sprite;
        }

        m_closeButton.onClick.AddListener(() =>
        {
            this.OnClose(m_closeButton.gameObject);
        });

        Init();
    }

    void Update()
    {
        // Formats m_remainingTime every frame; nothing in this class changes the value after Open.
        m_remainingTimeText.text = RealTimeManager.LeftTimeString((ulong)m_remainingTime, false);
    }
}
