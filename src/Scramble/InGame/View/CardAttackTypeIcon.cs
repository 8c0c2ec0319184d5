/*
 * Shows exactly one attack-type icon for a card. It hides all four icons, then tests the cases in
 * a fixed order of priority, and the first match wins.
 */
using UnityEngine;
using Scramble.Stub.MasterAccessor;
using Scramble.Game.Master;

namespace Scramble.InGame.View
{
    /// <summary>
    /// アタックタイプアイコン
    /// </summary>
    public class CardAttackTypeIcon : MonoBehaviour, ICardData
    {
        [SerializeField] private GameObject m_singleIcon;
        [SerializeField] private GameObject m_rangeIcon;
        [SerializeField] private GameObject m_groupIcon;
        [SerializeField] private GameObject m_NoneIcon;

        public void SetData(CardRecord cardRecord)
        {
            m_singleIcon.SetActive(false);
            m_rangeIcon.SetActive(false);
            m_groupIcon.SetActive(false);
            m_NoneIcon.SetActive(false);

            UnitRecord unitRecord = cardRecord.GetUnitRecord();
            // Magic and magic-shot units always get the "none" icon, checked before their attack
            // kind or sortie count.
            if(unitRecord.GetUnitType() == Scramble.Game.Master.UnitMasterData.UnitType.MAGIC
                || cardRecord.GetUnitRecord().GetUnitType() == Scramble.Game.Master.UnitMasterData.UnitType.MAGIC_SHOT)
            {
                m_NoneIcon.SetActive(true);
                return;
            }
            // A self-bomb attack also shows the "none" icon, even for multi-unit cards.
            if (unitRecord.GetAttackType() == UnitMasterData.AttackKind.SELFBOMB)
            {
                m_NoneIcon.SetActive(true);
                return;
            }
            // A card that deploys two or more units shows the group icon, whatever its
            // single-target flag says.
            if (cardRecord.GetSortiCount() >= 2)
            {
                m_groupIcon.SetActive(true);
                return;
            }
            if (cardRecord.GetUnitRecord().GetIsSingleTarget())
            {
                m_singleIcon.SetActive(true);
            }
            else
            {
                m_rangeIcon.SetActive(true);
            }
        }
    }
}
