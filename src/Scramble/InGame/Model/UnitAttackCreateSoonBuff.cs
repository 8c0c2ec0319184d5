/*
 * Buffs target-team units that are inside the owner's attack range and whose timeCount is at most
 * 5 * 60, using the swim range while the owner is swimming. The constructor builds the buff once
 * and keeps it in m_buff rather than addBuffData. For every hit unit, the owner's buff trigger is
 * set and the hit effect is attached. After the loop, the ability voice plays once if at least one
 * unit was hit.
 */
using System;
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using UnityEngine;

namespace Scramble.InGame.Model
{
    public class UnitAttackCreateSoonBuff : UnitAttackBase
    {
        private UnitBuff.BuffData m_buff;

        public UnitAttackCreateSoonBuff(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base(unitRecord, unitArg, owner)
        {
            // 付与するバフの生成
            int buffId = unitRecord.GetBuffId();
            BuffRecord buffRecord = BuffRecord.Create(buffId, owner.unitCreateInfo.nowlevel);
            m_buff = new UnitBuff.BuffData(buffRecord, owner.unitCreateInfo.ownerType);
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
            // Records whether any unit got the buff, so the voice plays at most once per Attack
            // and not once per hit.
            bool isPlayVoice = false;
            foreach (Unit unit in units)
            {
                // The test is strict: a unit at timeCount 300 is still processed, while one at 301
                // is skipped.
                if (unit.timeCount > 5 * 60)//味方ユニットの生成から数フレーム以内されると詠唱モーションが空振りになるので外す
                {
                    continue;
                }
                bool isHit = false;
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
                    unit.unitBuff.SetBuff(m_buff);
                    // Called again for each hit unit, so several hits set the trigger several
                    // times within one Attack.
                    owner.unitViewInfo.view.SetBuffTrigger();
                    isPlayVoice = true;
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
            if (isPlayVoice)
            {
                // A null or empty voice name plays nothing, even when units got the buff.
                if (!String.IsNullOrEmpty(owner.unitSound.abilityVoice))
                {
                    Utility.PlayVoice(owner.unitSound.abilityVoice);
                }
            }
        }

        public override bool IsCancelAttack(Unit owner, InGameController controller)
        {
            return false;
        }
    }
}
