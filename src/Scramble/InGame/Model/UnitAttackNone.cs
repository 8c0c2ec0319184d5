/*
 * Does nothing when attacking: SearchTarget always reports no target, Attack is empty and
 * IsCancelAttack never cancels.
 */
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
    public class UnitAttackNone : UnitAttackBase
    {
        public UnitAttackNone(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base(unitRecord, unitArg, owner)
        {
        }

        public override bool SearchTarget(InGameController controller, Unit owner)
        {
            return false;
        }

        public override void Attack(Unit owner, InGameController controller)
        {
        }

        public override bool IsCancelAttack(Unit owner, InGameController controller)
        {
            return false;
        }
    }
}
