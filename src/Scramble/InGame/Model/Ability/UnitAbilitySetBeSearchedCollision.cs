/*
 * Replaces the collision that other units search against with a circle scaled from the owner's
 * body radius. This happens only when the body collision is a circle; other shapes stay unchanged.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using Scramble.InGame.Collision;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilitySetBeSearchedCollision : UnitAbilityBase
    {
        //サーチ対象当たり判定の変化倍率
        private FFloat32 m_scale;

		public UnitAbilitySetBeSearchedCollision( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            // Parameter 0 is a percentage: 150 makes the searched circle 1.5 times the body
            // radius.
            m_scale = (FFloat32)( abilityRecord.GetParameterFx(0) / 100 );
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            if (owner.unitBody.GetCollision().GetInterfaceType() == CollisionInterfaceType.CIRCLE)
            {
                owner.unitBody.beSearchedCollsion = new UnitCollisionCircle(owner.unitBody.bodyRange * m_scale);
            }
        }
    }
}
