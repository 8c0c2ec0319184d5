/*
 * Damages every target-team unit inside a separate damage area read from the record. It has no
 * target search or lock-on step, because the targeting overrides return fixed values. The area is
 * mirrored for owners on the board's NEGATIVE side unless rotateArea is set. All hits of one
 * Attack share one damage time, which is the board time plus delayTime.
 */
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
    public class UnitAttackMagicRange : UnitAttackBase
    {
        private AttackRangeRecord m_damageRange;
        public UnitAttackMagicRange(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base(unitRecord, unitArg, owner)
        {
            int damageRangeId = unitRecord.GetDamageAreaId();
            damageRange = AttackRangeRecord.Create(damageRangeId);
            if (Utility.GetBoardAbsoluteLocation(owner.unitCreateInfo.ownerType) == Board.AbsoluteLocation.NEGATIVE
            && !rotateArea)
            {
                ReverseAttackRange(damageRange);
            }
        }


        public AttackRangeRecord damageRange
        {
            get
            {
                return m_damageRange;
            }
            set
            {
                m_damageRange = value;
            }
        }

        public override bool IsLockOn(Unit owner, InGameController controller)
        {
            return true;
        }

        public override bool IsTargetAttackArea(Unit owner, Unit target, InGameController controller)
        {
            return true;
        }

        public override bool IsCancelAttack(Unit owner, InGameController controller)
        {
            return false;
        }

        public override bool SearchTarget(InGameController controller, Unit owner)
        {
            return true;
        }

        public override void Attack(Unit owner, InGameController controller)
        {
            int damageTime = controller.time.boardTime.milliSec + delayTime;

            List<Unit> units = controller.board.GetUnits(targetTeam);
            List<Unit> hitUnits = GetHitUnits(units, owner, damageRange, controller);
            foreach (Unit targetUnit in hitUnits)
            {
                // GetDamage sets the damage field for this target, so it must run right before
                // each DamageData is built. Moving it out of the loop would reuse one target's
                // value for every unit.
                GetDamage(owner, targetUnit, controller);

                DamageData damageData = new DamageData(damage, damageTime, addBuffData, controller.time.boardTime.milliSec, owner);
                targetUnit.unitHelth.AddDamage(targetUnit, controller, damageData);
                if (isNotAttackSameTarget)
                {
                    attackedUnitCreateId.Add(targetUnit.unitCreateInfo.createId);
                }
                // Shows a number on screen only when debug damage logging is on; the damage is
                // applied either way.
                if (InGameDebug.Instance.enableDamageLog)
                {
                    controller.viewManager.PopupDamage(damageData.damage, targetUnit.GetUIPosition());
                }

            }
        }

    }
}
