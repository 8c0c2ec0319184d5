/*
 * Turns on continuation attacks for the owner, and gives its attack six damage rates and a minimum
 * time.
 */
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

using PRIVAVO.Unity.FixedPoint;


namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityContinuationDamageUp : UnitAbilityBase
    {
        private FFloat32[] m_upRate;

        public UnitAbilityContinuationDamageUp(AbilityRecord abilityRecord, Unit owner)
            :base(abilityRecord)
        {
            m_upRate = new FFloat32[6];

            for (var i = 0; i < 6; i++)
            {
                // Parameters 0 to 5 are percentages, so 30 becomes 0.3. Parameter 6 sets the
                // attack's minimum continuation time once, in the constructor.
                m_upRate[i] = abilityRecord.GetParameterFx(i) / 100;
            }
            owner.unitAttack.continuationMinTime = abilityRecord.GetParameterFx(6).IntValue;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            owner.unitAttack.isContinuationAttack = true;
            owner.unitAttack.continuationDamageRate = m_upRate;
        }
    }

    
}
