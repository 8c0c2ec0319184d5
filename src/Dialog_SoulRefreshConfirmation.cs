/*
 * Fills a confirmation dialog for refreshing the soul shop, using a ShopRefreshData row and the
 * player's current material count. Open picks the icon, display name and unit for the row's
 * currency type. It puts those and the computed values into placeholder tokens already in the
 * scene texts, wires the two buttons, and calls Init once everything is set. Only the refresh
 * button hands the caller's callback to the dialog before closing, while cancel closes without it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// ソウルショップ更新の確認ダイアログ
/// </summary>
public class Dialog_SoulRefreshConfirmation : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    private Button m_cancelButton;

    [SerializeField]
    private Button m_refreshButton;

    /// <summary>メッセージ</summary>
    [SerializeField]
    private Text m_messageText = null;

    /// <summary>所持素材タイトル</summary>
    [SerializeField]
    private Text m_haveMaterialText;

    /// <summary>素材アイコン</summary>
    [SerializeField]
    private ScrambleImage m_materialIcon;
    /// <summary>素材アイコン</summary>
    [SerializeField]
    private Sprite[] m_materialSpriteList;

    [SerializeField]
    private Text m_nowMaterialText;
    [SerializeField]
    private Text m_nextMaterialText;
    [SerializeField]
    private Text m_nowRefreshCountText;
    [SerializeField]
    private Text m_nextRefreshCountText;

    /// <summary>
    /// Keys are the integer currency types from the refresh data. A type missing here makes
    /// TryGetValue set the name to null, which concatenates as empty text.
    /// </summary>
    Dictionary<int, string> m_materialNameDic = new Dictionary<int, string>()
    {
        {(int)MaterialKind.SOTNE,"皇石" },
        {(int)MaterialKind.GOLD,"ゴールド" },
    };
    Dictionary<int, string> m_materialUnitDic = new Dictionary<int, string>()
    {
        {(int)MaterialKind.SOTNE,"個" },
        {(int)MaterialKind.GOLD,"枚" },
    };


    enum MaterialKind
    {
        SOTNE = 1,
        GOLD = 2,
    }


    private void Start()
    {
    }

    public void Open(Scramble.Game.Master.ShopRefreshData data, int materialCount, System.Action refreshCallBack)
    {
        // Currency types start at 1, so type 1 uses sprite 0 and type 2 uses sprite 1.
        m_materialIcon.sprite = m_materialSpriteList[data.soul_shop_refresh_currency_type - 1];
        string materialName = string.Empty;
        m_materialNameDic.TryGetValue(data.soul_shop_refresh_currency_type, out materialName);
        string materialUint = string.Empty;
        m_materialUnitDic.TryGetValue(data.soul_shop_refresh_currency_type, out materialUint);

        // A price of 50 with currency type 1 turns the token into "皇石50個".
        m_messageText.text = m_messageText.text.Replace("素材名n個", materialName + data.soul_shop_refresh_price + materialUint);
        m_haveMaterialText.text = m_haveMaterialText.text.Replace("素材名", materialName);

        m_nowMaterialText.text = m_nowMaterialText.text.Replace("n個", materialCount + materialUint);
        // Shows the balance after paying: 120 held and a price of 50 gives "70" followed by the
        // unit.
        m_nextMaterialText.text = m_nextMaterialText.text.Replace("n個", (materialCount - data.soul_shop_refresh_price) + materialUint);

        m_nowRefreshCountText.text = m_nowRefreshCountText.text.Replace("n", data.soul_shop_refresh_limit.ToString());
        // The next-count text shows one refresh fewer than the current limit, so 3 becomes 2.
        m_nextRefreshCountText.text = m_nextRefreshCountText.text.Replace("n", (data.soul_shop_refresh_limit - 1).ToString());

        m_cancelButton.onClick.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });
        m_refreshButton.onClick.AddListener(() =>
            {
                if (refreshCallBack != null) 
                {
                    // Assigned before OnClose so the closing dialog already holds the callback. A
                    // null callback leaves whatever was assigned before.
                    OnCloseCompleteCallback = refreshCallBack;
                }
                this.OnClose(m_refreshButton.gameObject);
            });
        Init();
    }

}
