/*
 * Lengthens the duration of the buff that the owner's attacks add, by the percentage in parameter
 * 0.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityBuffExtension : UnitAbilityBase
    {
        private FFloat64 m_timeUpRate;

        public UnitAbilityBuffExtension(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_timeUpRate = (abilityRecord.GetParameterFx(0) / 100) + 1;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            if(owner.unitAttack.addBuffData == null)
            {
                return;
            }
            // Example: a parameter of 50 gives 1.5, so an origin time of 2000 becomes 3000. The
            // result is truncated to an integer, and nothing happens when the attack adds no buff.
            owner.unitAttack.addBuffData.originTime = (owner.unitAttack.addBuffData.originTime * m_timeUpRate).IntValue;     
        }
    }
}
