/*
 * Puts the owner to sleep and sets how long it waits after waking, from parameter 0 rounded to a
 * whole number; each solve sets both again.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using ExitGames.Client.Photon;

namespace Scramble.InGame.Model.Ability
{
    //起床するまで戦闘不可
    public class UnitAbilitySleep : UnitAbilityBase
    {
        //待機時間
        private int m_waitTime;

		public UnitAbilitySleep( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            m_waitTime = abilityRecord.GetParameterFx(0).Round();
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            owner.isSleeping = true;
            owner.afterWakeUpWaitTime = m_waitTime;
        }
    }
}
