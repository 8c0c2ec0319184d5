/*
 * Fills one cost row of an exchange or power-up screen. Setup picks an icon, a label and a
 * background for the material type, then writes the owned and used amounts under titles built from
 * that label. All backgrounds are hidden first, so only the one chosen by the switch stays on.
 */
using Scramble.Game.Common;
using Scramble.Game.Servant.Model;
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using UnityEngine.UI;

/// <summary>
/// 変更パラメータパーツ
/// </summary>
public class Parts_ExchangeParameter : MonoBehaviour
{
    [SerializeField]
    private Text m_HaveTitleText;

    [SerializeField]
    private Text m_HaveNumText;

    [SerializeField]
    private Text m_UseTitleText;

    [SerializeField]
    private Text m_UseNumText;

    [SerializeField]
    private MenuParts_ItemIcon m_ItemIcon;

    [SerializeField]
    private GameObject[] m_BackGround;

    public enum UseItemType
    {
        Gold,       // ゴールド強化
        Stone,      // 超進化
        Ether,      // エーテル強化
        Soul,       // ソウル強化
        BronzeOrb,  // 銅
        SilverOrb,  // 銀
        GoldOrb,    // 金
        LegendaryOrb, // 伝説
    }

    /// <summary>
    /// cardId is read only for Soul, where the icon comes from the card's master data; every other
    /// type ignores it.
    /// </summary>
    public void Setup(UseItemType type, int haveNum, int useNum, int cardId = 0)
    {
        // 背景の設定
        foreach (GameObject bg in m_BackGround)
        {
            bg.SetActive(false);
        }

        // A type with no case below, such as Stone, keeps this empty name, leaves every background
        // hidden and the icon untouched, so the titles show only their prefixes.
        string name = string.Empty;
        switch (type)
        {
            case UseItemType.Gold:
                m_ItemIcon.SetupIconGold(0);
                m_ItemIcon.QuantityRender = false;
                name = "ゴールド";
                // Gold indexes the background by its enum value 0, and Ether by its value 2; every
                // other handled type uses slot 1, so the array needs at least three entries.
                m_BackGround[(int)UseItemType.Gold].SetActive(true);
                break;
            case UseItemType.Soul:
                m_ItemIcon.SetupMaterialIconWithCardMasterId(cardId, 0, 0);
                m_ItemIcon.QuantityRender = false;
                name = "ソウル";
                m_BackGround[1].SetActive(true);
                break;
            case UseItemType.Ether:
                m_ItemIcon.SetupIconEther(0);
                m_ItemIcon.QuantityRender = false;
                name = "エーテル";
                m_BackGround[(int)UseItemType.Ether].SetActive(true);
                break;
            case UseItemType.BronzeOrb:
                // The first argument selects the orb tier, 1 to 4 from bronze to legendary, and
                // all four tiers share one label.
                m_ItemIcon.SetupIconOrb(1, 0);
                m_ItemIcon.QuantityRender = false;
                name = "種殻";
                m_BackGround[1].SetActive(true);
                break;
            case UseItemType.SilverOrb:
                m_ItemIcon.SetupIconOrb(2, 0);
                m_ItemIcon.QuantityRender = false;
                name = "種殻";
                m_BackGround[1].SetActive(true);
                break;
            case UseItemType.GoldOrb:
                m_ItemIcon.SetupIconOrb(3, 0);
                m_ItemIcon.QuantityRender = false;
                name = "種殻";
                m_BackGround[1].SetActive(true);
                break;
            case UseItemType.LegendaryOrb:
                m_ItemIcon.SetupIconOrb(4, 0);
                m_ItemIcon.QuantityRender = false;
                name = "種殻";
                m_BackGround[1].SetActive(true);
                break;
        }
        m_HaveTitleText.text    = "所持" + name;
        // "#,0" adds group separators and drops decimals, so 12345 shows as 12,345 with the
        // current culture's separator.
        m_HaveNumText.text      = haveNum.ToString("#,0");
        m_UseTitleText.text     = "消費" + name;
        m_UseNumText.text       = useNum.ToString("#,0");
    }
}
