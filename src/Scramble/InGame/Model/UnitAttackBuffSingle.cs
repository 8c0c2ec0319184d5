/*
 * Gives one chosen unit the buff that the constructor builds from the record's buff id and the
 * owner's current level. The targeting overrides return fixed values, so the target is picked only
 * at attack time, when Attack calls the base SearchTarget.
 */
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using UnityEngine;

namespace Scramble.InGame.Model
{
    public class UnitAttackBuffSingle : UnitAttackBase
    {
        public UnitAttackBuffSingle(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base(unitRecord, unitArg, owner)
        {
            // 付与するバフの生成
            int buffId = unitRecord.GetBuffId();
            BuffRecord buffRecord = BuffRecord.Create(buffId, owner.unitCreateInfo.nowlevel);
            addBuffData = new UnitBuff.BuffData(buffRecord, owner.unitCreateInfo.ownerType);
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
            // The base search is expected to fill targetUnit, and its bool result is ignored. If
            // targetUnit is still null, the attack ends with no buff, no effect and no createId
            // record.
            base.SearchTarget(controller, owner);
            if (targetUnit == null)
            {
                return;
            }
            targetUnit.unitBuff.SetBuff(addBuffData);
            // 効果GO
            GameObject bindAttackEffectObject = owner.unitViewInfo.view.hitEffectPrefab;
            if (bindAttackEffectObject != null)
            {
                targetUnit.unitViewInfo.view.AttachOnceEffectPrefab(bindAttackEffectObject, controller.viewManager);
            }
            // The createId is stored only when isNotAttackSameTarget is set.
            if (isNotAttackSameTarget)
            {
                attackedUnitCreateId.Add(targetUnit.unitCreateInfo.createId);
            }
        }

        public override bool IsCancelAttack(Unit owner, InGameController controller)
        {
            return false;
        }
    }
}
