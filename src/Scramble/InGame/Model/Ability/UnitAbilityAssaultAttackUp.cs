/*
 * Boosts the attack-power and break-power entries of the buff held by each assault ability on the
 * same unit, by the percentage in parameter 0.
 */
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

using PRIVAVO.Unity.FixedPoint;
namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAssaultAttackUp : UnitAbilityBase
    {
        FFloat64 m_attackUp;

        public UnitAbilityAssaultAttackUp(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            // Parameter 0 is a percentage added to 1, so 20 gives a factor of 1.2.
            m_attackUp = (abilityRecord.GetParameterFx(0) / 100) + 1;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            foreach(var ability in owner.abilityManager.m_abilitys)
            {
                if(ability.abilityType == UnitAbilityMasterData.AbilityType.ASSAULT)
                {
                    // The cast assumes that every ability typed ASSAULT is a UnitAbilityAssault.
                    // Each solve multiplies the quantities again, so repeated calls compound.
                    foreach (var content in (ability as UnitAbilityAssault).buff.contents)
                    {
                        if(content.targetStatusType == BuffTargetStatus.ATTACK_POWER)
                        {
                            content.quantity *= m_attackUp;
                        }
                        else if(content.targetStatusType == BuffTargetStatus.BREAK_POWER)
                        {
                            content.quantity *= m_attackUp;
                        }
                    }
                        
                }
            }
        }

    }

    
}
