/*
 * Scales the owner's pending attack damage when its damage target is a camp or a fort, whichever
 * parameter 0 selects. The rate is parameter 1 divided by 100, and it multiplies the damage rather
 * than adding to it.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using ExitGames.Client.Photon;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
    //拠点・本陣に対して、ダメージを与えるスキル
    public class UnitAbilitySpecialAttack : UnitAbilityBase
    {
        //ダメージ対象
        private TARGET_TYPE m_targetType;

        //追加ダメージ割合
        private FFloat64 m_damageRate;

		public UnitAbilitySpecialAttack( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            // 0 selects camps and 1 forts; any other value leaves the field at its default, CAMP.
            switch (abilityRecord.GetParameterFx(0).IntValue)
            {
                case 0:
                    m_targetType = TARGET_TYPE.CAMP;
                    break;
                case 1:
                    m_targetType = TARGET_TYPE.FORT;
                    break;
            }

            // For example, 150 gives 1.5, turning 200 damage into 300, while 50 halves it.
            m_damageRate = abilityRecord.GetParameterFx(1) / 100;
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            //ターゲットが拠点か本陣の場合倍率
            switch (m_targetType)
            {
                case TARGET_TYPE.CAMP:
                    if (owner.unitAttack.damageTargetUnit is CampUnit)
                    {
                        owner.unitAttack.damage = (owner.unitAttack.damage * m_damageRate).IntValue;
                    }
                    break;
                case TARGET_TYPE.FORT:
                    if (owner.unitAttack.damageTargetUnit is FortUnit)
                    {
                        owner.unitAttack.damage = (owner.unitAttack.damage * m_damageRate).IntValue;
                    }
                    break;
            }

        }

        private enum TARGET_TYPE
        {
            CAMP,  //対象が拠点
            FORT,   //対象が本陣
        }
    }
}
