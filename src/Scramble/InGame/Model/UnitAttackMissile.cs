/*
 * Drives a spawned projectile that explodes once: it damages every target-team unit inside its
 * damage area, then empties its own HP. When both attack and break power are zero, it deals
 * nothing and Attack only empties its HP. The damage is credited to the launching unit when the
 * spawn arguments are a UnitArgMissile with an owner. Otherwise it is credited to the projectile
 * itself.
 */
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
    public class UnitAttackMissile : UnitAttackBase
    {
        private AttackRangeRecord m_damageRange;
        /// <summary>
        /// The launching unit, taken from the spawn arguments. It is null when the arguments are of
        /// another type or carry no owner.
        /// </summary>
        private Unit m_attackOwner;
        
        public UnitAttackMissile(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base(unitRecord, unitArg, owner)
        {
            UnitArgMissile argMissile = unitArg as UnitArgMissile;
            if (argMissile != null)
            {
                m_attackOwner = argMissile.owner;
            }

            int damageRangeId = unitRecord.GetDamageAreaId();

            damageRange = AttackRangeRecord.Create(damageRangeId);

            // 攻撃者として
            waitBeforeAttack = 0;
            // This check reads the damageRange getter, so when both powers are zero it also
            // returns early and the mirroring below is skipped.
            if (damageRange == null)
            {
                return;
            }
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
                // Reports no damage area when both powers are zero. If either power is non-zero,
                // it returns the stored range.
                if ((m_attackPower == 0) && (m_breakPower == 0))
                {
                    return null;
                }
                return m_damageRange;
            }
            set
            {
                m_damageRange = value;
            }
        }

        public override bool SearchTarget(InGameController controller, Unit owner)
        {
            // Always false, so search never picks a target.
            return false;
        }

        public override bool IsTargetAttackArea(Unit owner, Unit target, InGameController controller)
        {
            return true;
        }

        public override bool IsLockOn(Unit owner, InGameController controller)
        {
            return true;
        }

        public override void Attack(Unit owner, InGameController controller)
        {
            // 攻撃力が「0」なら実際にはダメージを出さしません
            if ((m_attackPower == 0) && (m_breakPower == 0))
            {
                owner.unitHelth.EmptyHpDirect(true);
                return;
            }

            //　爆発のアニメーションをトリガーする
            owner.unitViewInfo.view.SetShowDamageRange();

            int damageTime = controller.time.boardTime.milliSec + delayTime;

            List<Unit> units = controller.board.GetUnits(targetTeam);
            List<Unit> hitUnits = GetHitUnits(units, owner, damageRange, controller);
            foreach (Unit targetUnit in hitUnits)
            {
                GetDamage(owner, targetUnit, controller);

                Unit damageSource = owner;
                if (m_attackOwner != null)
                {
                    damageSource = m_attackOwner;
                }
                DamageData damageData = new DamageData(damage, damageTime, addBuffData, controller.time.boardTime.milliSec,damageSource);
                targetUnit.unitHelth.AddDamage(targetUnit, controller, damageData);
                if (isNotAttackSameTarget)
                {
                    attackedUnitCreateId.Add(targetUnit.unitCreateInfo.createId);
                }
                if (InGameDebug.Instance.enableDamageLog)
                {
                    controller.viewManager.PopupDamage(damageData.damage, targetUnit.GetUIPosition());
                }
            }

            // Runs after every hit is queued, just as the zero-power path above does.
            owner.unitHelth.EmptyHpDirect(true);
        }

    }
}
