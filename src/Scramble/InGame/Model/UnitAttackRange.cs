/*
 * Deals area damage to every target-team unit inside a damage area read from the record, and
 * selects targets through the aerial-target base class. Attack first triggers the view's
 * damage-range display. It then queues one DamageData per hit unit, all due at the board time plus
 * delayTime.
 */
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using UnityEngine;

namespace Scramble.InGame.Model
{
    public class UnitAttackRange : AerialTargetUnit
    {
        private AttackRangeRecord m_damageRange;

        public UnitAttackRange(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner, bool isUseAerial)
            :base(unitRecord,unitArg,owner,isUseAerial)
        {
            int damageRangeId = unitRecord.GetDamageAreaId();

            // Mirrored for owners on the NEGATIVE side of the board unless rotateArea is set.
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


        public override void Attack(Unit owner, InGameController controller)
        {
            
            // 爆発のアニメーションをトリガーする
            owner.unitViewInfo.view.SetShowDamageRange();

            int damageTime = controller.time.boardTime.milliSec + delayTime;

            List<Unit> units = controller.board.GetUnits(targetTeam);
            List<Unit> hitUnits = GetHitUnits(units, owner, damageRange, controller);
            foreach (Unit targetUnit in hitUnits)
            {
                // GetDamage overwrites the shared damage field for each target, which is why
                // DamageData is built right after it inside the loop.
                GetDamage(owner, targetUnit, controller);
                
                DamageData damageData = new DamageData(damage, damageTime, addBuffData, controller.time.boardTime.milliSec, owner);
                targetUnit.unitHelth.AddDamage(targetUnit, controller, damageData);
                if (isNotAttackSameTarget)
                {
                    attackedUnitCreateId.Add(targetUnit.unitCreateInfo.createId);
                }
                // Debug popup only; the damage is queued regardless.
                if (InGameDebug.Instance.enableDamageLog)
                {
                    controller.viewManager.PopupDamage(damageData.damage, targetUnit.GetUIPosition());
                }
            }
        }

        public override bool IsCancelAttack(Unit owner, InGameController controller)
        {
            return false;
        }
    }
}
