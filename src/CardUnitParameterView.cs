/*
 * Shows a card's HP gauge, HP number and attack number, filled from a user card, a card master
 * record or a unit record. All three Setup overloads follow the same path: hide every display for
 * cards that are not servant-type, otherwise show them and write HP. The attack number is then
 * hidden when the unit has no attack type; otherwise it shows the destructive or break value when
 * both camp and fort priorities are nonzero, and the plain attack value when they are not.
 * ActiveMask and DeactiveMask tint everything under the three displays, and SetHpAndAtk overwrites
 * the numbers directly.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using UnityEngine;
using UnityEngine.UI;

public class CardUnitParameterView : MonoBehaviour
{
    /// <summary>
    /// Shown and hidden together with the two number displays by SetIsActive, and recoloured by the
    /// mask methods.
    /// </summary>
    [SerializeField] GameObject m_hpGauge;

    [SerializeField] Norberex.UI.ImageFontNumber m_FontNumberHp;

    [SerializeField] Norberex.UI.ImageFontNumber m_FontNumberAtk;

    /// <summary>
    /// Tint that ActiveMask applies to every Image and Text under the three displays; DeactiveMask
    /// puts back plain white.
    /// </summary>
    [SerializeField] private Color m_colorHide;

    #region property

    public GameObject HpGauge
    {
        get
        {
            return m_hpGauge;
        }
    }

    public Norberex.UI.ImageFontNumber FontNumberHp
    {
        get
        {
            return m_FontNumberHp;
        }
    }

    public Norberex.UI.ImageFontNumber FontNumberAtk
    {
        get
        {
            return m_FontNumberAtk;
        }
    }

    #endregion

    /// <summary>
    /// カード情報を元に値を設定
    /// </summary>
    public void Setup(UserCardData userCard)
    {
        var cardMaster = userCard.GetCardMaster();

        // A card that is neither servant nor artifact gets no stats: all three displays are hidden
        // and no numbers are written.
        if (cardMaster.isServant == false && cardMaster.isArtifact == false)
        {
            SetIsActive(false);
            return;
        }

        // Re-shows the displays, which an earlier call on this view may have hidden, and
        // re-enables the attack number before the check below can hide it again.
        SetIsActive(true);

        m_FontNumberHp.Number = userCard.hp;

        UnitRecord unitRecord = userCard.GetCardMaster().GetCardRecord().GetUnitRecord();

        // Only this overload also hides the attack number for cards whose role text is flagged as
        // a generator.
        if(unitRecord.GetAttackType() == UnitRecord.AttackType.Null || cardMaster.GetCardRecord().GetRoleTextMasterData().isGenerator)
        {
            m_FontNumberAtk.gameObject.SetActive(false);
        }
        else
        {
            //拠点優先か城優先か
            if (unitRecord.GetAttackCampPriority() != 0 && unitRecord.GetAttackFortPriority() != 0)
            {
                // Example: camp priority 1 and fort priority 2 show the destructive value; if
                // either priority is 0, the attack value is shown instead.
                m_FontNumberAtk.Number = userCard.destructive;
            }
            else
            {
                m_FontNumberAtk.Number = userCard.attack;
            }
        }
    }

    public void Setup(CardMasterData cardMaster)
    {
        if (cardMaster.isServant == false && cardMaster.isArtifact == false)
        {
            SetIsActive(false);
            return;
        }

        SetIsActive(true);

        // This overload shows the master's base stats rather than the values of a user-owned card.
        m_FontNumberHp.Number = cardMaster.GetUnitMaster().hp_base;

        UnitRecord unitRecord = cardMaster.GetCardRecord().GetUnitRecord();

        if(unitRecord.GetAttackType() == UnitRecord.AttackType.Null)
        {
            m_FontNumberAtk.gameObject.SetActive(false);
        }
        else
        {
            //拠点優先か城優先か
            if (unitRecord.GetAttackCampPriority() != 0 && unitRecord.GetAttackFortPriority() != 0)
            {
                m_FontNumberAtk.Number = cardMaster.GetUnitMaster().destructive_base;
            }
            else
            {
                m_FontNumberAtk.Number = cardMaster.GetUnitMaster().attack_base;
            }
        }
    }

    /// <summary>
    /// ユニットレコードより値を設定
    /// </summary>
    public void Setup(UnitRecord unitRecord)
    {
        // A unit record counts when it is a servant or a tower, where the card overloads check for
        // servant or artifact.
        if (unitRecord.IsServant() == false && unitRecord.IsTower() == false)
        {
            SetIsActive(false);
            return;
        }

        SetIsActive(true);

        m_FontNumberHp.Number = unitRecord.GetHp();

        if(unitRecord.GetAttackType() == UnitRecord.AttackType.Null)
        {
            m_FontNumberAtk.gameObject.SetActive(false);
        }
        else
        {
            //拠点優先か城優先か
            if (unitRecord.GetAttackCampPriority() != 0 && unitRecord.GetAttackFortPriority() != 0)
            {
                // Both priorities nonzero selects break power, matching the destructive branch of
                // the card overloads.
                m_FontNumberAtk.Number = unitRecord.GetBreakPower();
            }
            else
            {
                m_FontNumberAtk.Number = unitRecord.GetAttackPower();
            }
        }
    }

    public void ActiveMask()
    {
        // Each display is tinted separately, so text and images nested under any of the three pick
        // up the hide colour.
        SetColorChild(m_hpGauge.transform, m_colorHide);
        SetColorChild(m_FontNumberHp.transform, m_colorHide);
        SetColorChild(m_FontNumberAtk.transform, m_colorHide);
    }

    public void DeactiveMask()
    {
        SetColorChild(m_hpGauge.transform, Color.white);
        SetColorChild(m_FontNumberHp.transform, Color.white);
        SetColorChild(m_FontNumberAtk.transform, Color.white);
    }

    public void SetIsActive(bool active)
    {
        m_hpGauge.SetActive(active);
        m_FontNumberHp.gameObject.SetActive(active);
        m_FontNumberAtk.gameObject.SetActive(active);
    }

    /// <summary>
    /// Writes the numbers only and leaves visibility alone, so an attack display hidden by Setup
    /// stays hidden.
    /// </summary>
    public void SetHpAndAtk(int hp, int atk)
    {
        m_FontNumberHp.Number = hp;
        m_FontNumberAtk.Number = atk;
    }

    private void SetColorChild(Transform targetTr, Color color)
    {
        // GetComponentsInChildren includes the target itself but skips inactive objects by
        // default, so a hidden child keeps its old colour until the next call.
        foreach (var img in targetTr.GetComponentsInChildren<Image>())
        {
            img.color = color;
        }

        foreach (var img in targetTr.GetComponentsInChildren<Text>())
        {
            img.color = color;
        }
    }
}
