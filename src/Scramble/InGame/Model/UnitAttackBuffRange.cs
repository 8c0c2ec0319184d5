/*
 * Applies one buff to every unit of the target team that is inside the owner's attack range, and
 * uses the swim range while the owner is swimming. The constructor builds the buff data once from
 * the record's buff id and the owner's current level, stores it in addBuffData and reuses it on
 * every Attack. SearchTarget, IsLockOn and IsTargetAttackArea return fixed values and pick no
 * target, so only the hit test inside Attack decides who gets the buff. The unit given as
 * spawnOwner is always skipped.
 */
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using UnityEngine;

namespace Scramble.InGame.Model
{
    public class UnitAttackBuffRange : UnitAttackBase
    {
        /// <summary>
        /// Set only when the spawn arguments carry a spawnOwner. While it is null, the skip test in
        /// Attack matches no unit, so every unit in range can get the buff.
        /// </summary>
        private Unit m_spawnOwner;

        public UnitAttackBuffRange(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base(unitRecord, unitArg, owner)
        {
            // 付与するバフの生成
            int buffId = unitRecord.GetBuffId();
            BuffRecord buffRecord = BuffRecord.Create(buffId, owner.unitCreateInfo.nowlevel);
            addBuffData = new UnitBuff.BuffData(buffRecord, owner.unitCreateInfo.ownerType);
            if (unitArg.spawnOwner != null)
            {
                m_spawnOwner = unitArg.spawnOwner;
            }
        }

        public override bool SearchTarget(InGameController controller, Unit owner)
        {
            return true;
        }

        public override bool IsLockOn(Unit owner, InGameController controller)
        {
            return false;
        }

        public override bool IsTargetAttackArea(Unit owner, Unit target, InGameController controller)
        {
            return true;
        }

        public override void Attack(Unit owner, InGameController controller)
        {
            List<Unit> units = controller.board.GetUnits(targetTeam);
            foreach (Unit unit in units)
            {
                bool isHit = false;
                if (unit == m_spawnOwner)
                {
                    continue;
                }
                //水中攻撃判定使うか切り替え
                if (owner.unitBody.isSwiming)
                {
                    isHit = isHitUnit(owner, swimAttackRange, unit, unit.unitBody.GetCollision(), controller);
                }
                else
                {
                    isHit = isHitUnit(owner, attackRange, unit, unit.unitBody.GetCollision(), controller);
                }
                if (isHit)
                {
                    // Each hit unit gets the same BuffData object. The owner's hit effect is
                    // attached to that unit only if the view has a prefab.
                    unit.unitBuff.SetBuff(addBuffData);
                    // 効果GO
                    GameObject bindAttackEffectObject = owner.unitViewInfo.view.hitEffectPrefab;
                    if (bindAttackEffectObject != null)
                    {
                        unit.unitViewInfo.view.AttachOnceEffectPrefab(bindAttackEffectObject, controller.viewManager);
                    }
                    if (isNotAttackSameTarget)
                    {
                        attackedUnitCreateId.Add(unit.unitCreateInfo.createId);
                    }
                }
            }
        }

        public override bool IsCancelAttack(Unit owner, InGameController controller)
        {
            return false;
        }
    }
}
