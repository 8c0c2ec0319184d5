/*
 * Spawns a projectile unit toward the aerial target instead of dealing damage directly. The spawn
 * arguments carry the owner's attack and break power, the card id, the owner and any attack buff,
 * plus the target's position but no target unit. The projectile starts at the owner's board
 * position and view height. Its shot position is taken from the attack root object when the view
 * has one.
 */
using System;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model
{
    public class UnitAttackCreateUnit : AerialTargetUnit
    {
        public UnitAttackCreateUnit(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner, bool isUseAerial)
            : base(unitRecord, unitArg, owner, isUseAerial)
        {
            spawnUnitId = unitRecord.GetSpawnUnitId();
        }

        public override void Attack(Unit owner, InGameController controller)
        {
            UnitArgMissile arg = new UnitArgMissile(aerialTargetUnit.unitBody.position);
            arg.SetAttackPower(GetAttackPower(owner));
            arg.SetBreakPower(GetBreakPower(owner));
            arg.SetCardID(owner.unitCreateInfo.cardRecord.GetID());
            arg.SetWaitTime(0);
            arg.isPlaySpawnVoice = true;
            arg.owner = owner;
            // Left null, so the projectile is aimed by position alone.
            arg.targetUnit = null;
            if (addBuffData != null)
            {
                arg.attackBuff = addBuffData;//誰への攻撃の際にバフをかけるかを設定
            }

            F32Vector3 spawnPos = new F32Vector3(owner.unitBody.position.x, owner.unitBody.viewPositionY, owner.unitBody.position.y);
            if (owner.unitViewInfo.view.attackRootObject != null)
            {
                F32Vector3 shotPos;
                shotPos = new F32Vector3();
                shotPos.x = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.x);
                shotPos.y = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.y);
                shotPos.z = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.z);
                arg.SetShotPos(shotPos);
            }

            // The offset is the unit vector from the target toward the owner, times the target's
            // bodyRange. Example: a target 4 units to the right with bodyRange 1 gives an offset
            // of one unit to the left.
            F32Vector2 vec = aerialTargetUnit.unitBody.position - owner.unitBody.position;
            F32Vector2 offsetVec = -vec;
            offsetVec = offsetVec.Normalize();
            offsetVec *= aerialTargetUnit.unitBody.bodyRange;
            arg.offset = offsetVec;

            UnitSpawnRequest request = new UnitSpawnRequest(spawnPos, spawnUnitId, owner.unitCreateInfo.ownerType, arg, 0);
            controller.spawner.RequestSpawn(request);
        }

        public override bool IsCancelAttack(Unit owner, InGameController controller)
        {
            return false;
        }
    }
}
