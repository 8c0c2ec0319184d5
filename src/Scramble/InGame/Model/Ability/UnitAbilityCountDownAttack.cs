/*
 * Alternates the owner between moving and a single attack on a fixed cycle whose length in
 * milliseconds is parameter 0.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityCountDownAttack : UnitAbilityBase
    {
        private int m_attackTime;
        private int m_timeCount;

        public UnitAbilityCountDownAttack(AbilityRecord abilityRecord, Unit owner)
            : base(abilityRecord)
        {
            m_attackTime = abilityRecord.GetParameterFx(0).IntValue;
            m_timeCount = 0;
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            m_timeCount += TimeManager.RESOLUTION_MSEC;
            // Every solve sets a state. The owner moves while the count is below the cycle and
            // attacks on the step that reaches it, and any overshoot is kept. For example, a cycle
            // of 1000 that the step divides evenly gives one attack call per 1000 ms.
            if(m_timeCount >= m_attackTime)
            {
                m_timeCount -= m_attackTime;
                owner.currentState = UnitStateChanger.GetState(
                    owner, controller,
                    typeof(UnitStateAttack)
                );
            }
            else
            {
                owner.currentState = UnitStateChanger.GetState(
                    owner, controller,
                    typeof(UnitStateMove)
                );
            }
        }
    }
}
