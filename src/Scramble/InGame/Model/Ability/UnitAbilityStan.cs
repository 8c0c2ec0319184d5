/*
 * Each solve builds a fresh stun debuff lasting parameter 0, of special kind and on the owner's
 * side. It is stored as the owner's attack buff data, overwriting any earlier one.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model.Ability
{
    //ダメージを与えるのと同時に、指定時間のスタン(sleepのパッシブ)
    public class UnitAbilityStan : UnitAbilityBase
    {
        //行動不能時間
        private int m_stanTime;

		public UnitAbilityStan( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            m_stanTime = abilityRecord.GetParameterFx(0).IntValue;
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            UnitBuff.BuffData debuff = new UnitBuff.BuffData(0, m_stanTime, owner.unitCreateInfo.ownerType);
            debuff.isStan = true;
            debuff.buffKind = Scramble.Game.Master.BuffKind.SPECIAL;
            owner.unitAttack.addBuffData = debuff;
        }
    }
}
