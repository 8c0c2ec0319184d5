/*
 * Restores the owner's barrier by a fixed percentage of its buffed maximum HP each time the
 * ability is solved.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;

using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAddMyBarrier : UnitAbilityBase
    {
        private FFloat64 m_healIntegration;

        public UnitAbilityAddMyBarrier(AbilityRecord abilityRecord, Unit owner)
            : base(abilityRecord)
        {
            // Parameter 0 is a percentage, so 10 becomes 0.1.
            m_healIntegration = abilityRecord.GetParameterFx(0) / 100;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            // 回復割合
            var buffHp = owner.unitHelth.GetMaxHpWithBuff(owner) * m_healIntegration;

            var healHp = buffHp.IntValue; // 端数は切り捨て

            // 回復割合が０より大きいのに、端数が切り捨てられて、０になってしまった場合は１を回復する。
            if(FFloat64.kZero < buffHp && healHp <= 0){
                // Example: a rate of 0.1 and a maximum HP of 5 give 0.5, which truncates to 0, so
                // 1 is restored instead.
                healHp = 1;
            }

            // 障壁回復
            owner.unitHelth.AddHealBarrierHp(owner, controller, healHp);
        }
    }

    
}
