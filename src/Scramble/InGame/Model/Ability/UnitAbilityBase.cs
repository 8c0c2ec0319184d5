/*
 * Base for unit abilities. It keeps the master record together with the ability type and the
 * timing read from that record, and each subclass implements SolveAbility, which receives the
 * owning unit and the controller.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;

namespace Scramble.InGame.Model.Ability
{
    public abstract class UnitAbilityBase
    {
        AbilityRecord m_abilityRecord;
        UnitAbilityMasterData.AbilityType m_abilityType;
        protected UnitAbilityMasterData.AbilityTimming m_timming;

        public abstract void SolveAbility(Unit owner, InGameController controller);    // 能力システム演算

        public UnitAbilityBase(AbilityRecord abilityRecord)
        {
            m_abilityRecord = abilityRecord;
            m_timming = abilityRecord.GetRequirementKind();
            m_abilityType = abilityRecord.GetAbilityType();
        }
        public AbilityRecord master { get { return m_abilityRecord; }}

        public UnitAbilityMasterData.AbilityType abilityType { get { return m_abilityType; } }

        /// <summary>
        /// Returns true only when the given timing equals the requirement kind read from the record
        /// at construction.
        /// </summary>
        public bool IsMatchRequirement(UnitAbilityMasterData.AbilityTimming timming)
        {
            if(m_timming == timming)
            {
                return true;
            }
            return false;
        }
    }
}
