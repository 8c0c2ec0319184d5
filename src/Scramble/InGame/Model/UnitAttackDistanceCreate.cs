/*
 * Variant of the spawning attack that places the projectile at a position computed by
 * GetTargetPosition for the aerial target, rather than at the owner. It passes the stored
 * m_attackPower and m_breakPower instead of the values from GetAttackPower and GetBreakPower. It
 * sets no shot position and no offset.
 */
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model
{
    public class UnitAttackDistanceCreate : UnitAttackCreateUnit
    {
        public UnitAttackDistanceCreate(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner, bool isUseAerial)
            : base(unitRecord, unitArg, owner, isUseAerial)
        {
            spawnUnitId = unitRecord.GetSpawnUnitId();
        }

        public override void Attack(Unit owner, InGameController controller)
        {
            UnitArgMissile arg = new UnitArgMissile(aerialTargetUnit.unitBody.position);
            //遠隔を防ぐ為に固定攻撃力
            arg.SetAttackPower(m_attackPower);
            arg.SetBreakPower(m_breakPower);
            arg.SetCardID(owner.unitCreateInfo.cardRecord.GetID());
            arg.SetWaitTime(0);
            arg.isPlaySpawnVoice = true;
            arg.owner = owner;
            arg.targetUnit = null;
            if (addBuffData != null)
            {
                arg.attackBuff = addBuffData;//誰への攻撃の際にバフをかけるかを設定
            }

            // This position replaces the owner-based spawn point that the parent class uses.
            F32Vector3 spawnPos = GetTargetPosition(owner, aerialTargetUnit);

            UnitSpawnRequest request = new UnitSpawnRequest(spawnPos, spawnUnitId, owner.unitCreateInfo.ownerType, arg, 0);
            controller.spawner.RequestSpawn(request);
        }

    }
}
