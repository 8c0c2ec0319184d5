/*
 * Damages the current target directly. When the record names a spawn unit, it also launches a
 * projectile unit at the target, and the projectile's arrival time sets when the damage lands. The
 * projectile carries zero attack and break power and holds the target and the owner, so the real
 * damage comes only from the DamageData added here. The factory also uses this class for the
 * single-target spawn and distance-create kinds.
 */
using System;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
    public class UnitAttackSingle : UnitAttackBase
    {

        public UnitAttackSingle(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base (unitRecord, unitArg, owner)
        {
            // Zero means no projectile, and Attack then applies the damage with a wait of 0.
            spawnUnitId = unitRecord.GetSpawnUnitId();
        }

        public override void Attack(Unit owner, InGameController controller)
        {
            int waitTime = 0;
            UnitArgMissile arg = null;
            if (spawnUnitId != 0)
            {
                arg = new UnitArgMissile(targetUnit.unitBody.position);
                arg.SetAttackPower(0);
                arg.SetBreakPower(0);
                arg.isPlaySpawnVoice = true;
                // Reads the target through the owner's unitAttack rather than this instance's
                // targetUnit field.
                arg.targetUnit = owner.unitAttack.targetUnit;
                arg.owner = owner;
                // 生成する位置を算出
                if (owner.unitViewInfo.view.attackRootObject != null)
                {
                    F32Vector3 shotPos;
                    shotPos = new F32Vector3();
                    shotPos.x = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.x);
                    shotPos.y = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.y);
                    shotPos.z = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.z);
                    arg.SetShotPos(shotPos);
                    // Writes one tab-separated line with the label, the board time in
                    // milliseconds, the createId, the view name, the owner type and the x,y board
                    // position. Any owner type other than HOME or the three visitors is written as
                    // NEUTRAL.
                    if (InGameDebugLog.enable && InGameDebugLog.isCreateUnitLog)
                    {
                        string logText = "弾発射\t\t\t";
                        logText = (logText + controller.time.boardTime.milliSec.ToString()) + "\t";
                        logText = (logText + owner.unitCreateInfo.createId) + "\t";
                        logText = (logText + owner.unitViewInfo.name) + "\t";
                        if (owner.unitCreateInfo.ownerType == Player.ConnectionType.HOME)
                        {
                            logText = logText + "HOME\t";
                        }
                        else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1)
                        {
                            logText = logText + "VISITOR_1\t";
                        }
                        else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2)
                        {
                            logText = logText + "VISITOR_2\t";
                        }
                        else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3)
                        {
                            logText = logText + "VISITOR_3\t";
                        }
                        else
                        {
                            logText = logText + "NEUTRAL\t";
                        }
                        logText = (logText + owner.unitBody.position.x.ToString()) + ",";
                        logText = (logText + owner.unitBody.position.y.ToString()) + "\t";
                        logText = logText + "\n";
                        InGameDebugLog.PutLog(logText);
                    }
                }
                UnitRecord record = UnitRecord.Create(spawnUnitId, owner.unitCreateInfo.rarity, owner.unitCreateInfo.nowlevel);
                FFloat32 speed = new FFloat32(record.GetMoveSpeed());
                speed = UnitMove.ConvertMovePower(speed);
                F32Vector2 vec = targetUnit.unitBody.position - owner.unitBody.position;
                // Unlike the camp attack, this uses the full centre distance with no bodyRange
                // subtracted. Example: distance 6 and converted speed 3 give 6 / 3 * 60 = 120,
                // which is added to the board millisecond time.
                FFloat32 distance = vec.GetMagnitude();
                waitTime = ((distance / speed) * 60).Round();
                // The offset points from the target toward the owner with length bodyRange,
                // marking the target's edge that faces the shooter.
                F32Vector2 offsetVec = -vec;
                offsetVec = offsetVec.Normalize();
                offsetVec *= targetUnit.unitBody.bodyRange;
                arg.offset = offsetVec;

                // The 2D board position maps to x and z of the spawn point, at height 0.
                UnitSpawnRequest request = new UnitSpawnRequest(new F32Vector3(owner.unitBody.position.x, new FFloat32(0), owner.unitBody.position.y),
                    spawnUnitId, owner.unitCreateInfo.ownerType, arg, 0);
                controller.spawner.RequestSpawn(request);
            }

            // targetUnit must already be set, because both this call and the projectile math above
            // dereference it.
            GetDamage(owner, targetUnit, controller);
            int damageTime = controller.time.boardTime.milliSec + waitTime;
            DamageData damageData = new DamageData(damage, damageTime, addBuffData, controller.time.boardTime.milliSec, owner);
            targetUnit.unitHelth.AddDamage(targetUnit, controller, damageData);
            // The projectile holds the damage it stands for, so a projectile destroyed in flight
            // can cancel it.
            if (arg != null)
            {
                arg.damageData = damageData;
            }
            if (isNotAttackSameTarget)
            {
                attackedUnitCreateId.Add(targetUnit.unitCreateInfo.createId);
            }
        }

    }
}
