/*
 * Cancels incoming reserved damage a limited number of times, with the count taken from ability
 * parameter 1.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityBarrier : UnitAbilityBase
    {
        int m_number;
          
        public UnitAbilityBarrier(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_number = abilityRecord.GetParameterFx(1).IntValue;
       }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            if(m_number <= 0)
            {
                return;
            }
            // Each solve that finds positive reserved damage sets it to zero and spends one use.
            // Once no uses are left, damage passes through.
            if(owner.unitHelth.reserveDamage.damage > 0)
            {
                owner.unitHelth.reserveDamage.damage = 0;
                m_number--;
            }
        }
    }
}
