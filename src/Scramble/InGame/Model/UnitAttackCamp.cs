/*
 * Targets the nearest enemy by vertical board distance alone and damages it, optionally spawning a
 * projectile unit that flies to it. SearchTarget runs only while the owner's player allows camp
 * attacks, and it stores the chosen unit in targetUnit. IsTargetAttackArea then checks that unit
 * against the attack range and sets isLockOn, and Attack acts on the stored targetUnit. The damage
 * is queued at once but is due at the time the projectile needs to reach the target.
 */
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model
{
    public class UnitAttackCamp : UnitAttackBase
    {
        int m_spawnUnitId;
        FFloat32 m_bodyHeight;

        public UnitAttackCamp(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner)
            : base(unitRecord, unitArg, owner)
        {
            m_spawnUnitId = unitRecord.GetSpawnUnitId();
            // Half the record's collision height, added to both the search radius and the attack
            // radius. Example: a height of 4 adds 2.
            m_bodyHeight = unitRecord.GetCollisionHeight() / 2;
        }

        public override bool SearchTarget(InGameController controller, Unit owner)
        {
            Player controllTeam = controller.board.GetPlayer(owner.unitCreateInfo.ownerType);
            if (!controllTeam.isCanCampAttack)
            {
                return false;
            }
            List<Unit> units = controller.board.GetUnits(targetTeam);
            Unit targetUnit = null;
            // Starts at short.MaxValue so that any unit passing the radius test can win. A later
            // unit replaces it only when strictly nearer, so a tie keeps the earlier unit.
            FFloat32 targetDistance = new FFloat32(short.MaxValue);

            foreach (Unit unit in units)
            {
                // ターゲット優先度計算
                if (m_targetSelecter.GetPriority(unit, owner.unitBody.isSwiming && owner.unitAttack.isAttackSwimOnly) == 0)
                {
                    continue;
                }
				if (unit.unitHelth.IsDieSoon (unit)) {
					continue;
				}
                if (unit.unitBody.isSwiming)
                {
                    continue;
                }
                // Only the y components are compared, so an x offset never matters. Example: owner
                // y 10, unit y 4, searchRadius 5 and half height 2 give a distance of 6, which is
                // within 7, so the unit qualifies.
                FFloat32 distance = owner.unitBody.position.y - unit.unitBody.position.y;
                distance = Math.Abs(distance);
                if (distance <= searchRadius + m_bodyHeight)
                {
                    if (targetDistance > distance)
                    {
                        targetUnit = unit;
                        targetDistance = distance;
                    }
                }
            }

            if (targetUnit == null)
            {
                return false;
            }

            this.targetUnit = targetUnit;

            return true;
        }

        public override bool IsTargetAttackArea(Unit owner, Unit target, InGameController controller)
        {
            FFloat32 distance = owner.unitBody.position.y - target.unitBody.position.y;
            distance = Math.Abs(distance);
            // Uses the same y-only distance, tested against the attack range's minimum circle
            // radius at index 0 plus half the body height. A pass also sets isLockOn as a side
            // effect.
            if (distance <= attackRange.GetCircleRadiusMin(0) + m_bodyHeight)
            {
                isLockOn = true;
                return true;
            }
            return false;
        }

        public override void Attack(Unit owner, InGameController controller)
        {
            int waitTime = 0;
            UnitArgMissile arg = null;
            if (m_spawnUnitId != 0)
            {
                arg = new UnitArgMissile(targetUnit.unitBody.position);
                arg.targetUnit = targetUnit;
                // The projectile carries zero attack and break power, so the damage comes only
                // from the DamageData added below. When nothing is spawned, waitTime stays 0 and
                // the damage is due at once.
                arg.SetAttackPower(0);
                arg.SetBreakPower(0);
                arg.isPlaySpawnVoice = true;

                if (owner.unitViewInfo.view.attackRootObject != null)
                {
                    F32Vector3 shotPos;
                    shotPos = new F32Vector3();
                    shotPos.x = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.x);
                    shotPos.y = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.y);
                    shotPos.z = new FFloat32(owner.unitViewInfo.view.attackRootObject.transform.position.z);
                    arg.SetShotPos(shotPos);
                }


                UnitRecord record = UnitRecord.Create(m_spawnUnitId, owner.unitCreateInfo.rarity, owner.unitCreateInfo.nowlevel);
                FFloat32 speed = new FFloat32(record.GetMoveSpeed());
                speed = UnitMove.ConvertMovePower(speed);
                F32Vector2 vec = targetUnit.unitBody.position - owner.unitBody.position;
                // The flight distance stops at the target's body edge and is clamped at zero.
                // Example: magnitude 12, bodyRange 2 and converted speed 2 give 10 / 2 * 60 = 300,
                // which is added to the board millisecond time to get the damage time.
                FFloat32 distance = vec.GetMagnitude() - targetUnit.unitBody.bodyRange;
                if (distance < 0)
                {
                    distance = FFloat32.kZero;
                }
                waitTime = ((distance / speed) * 60).Round();

                // Points from the target back toward the owner with length bodyRange, which marks
                // the edge of the target that faces the owner.
                F32Vector2 offsetVec = -vec;
                offsetVec = offsetVec.Normalize();
                offsetVec *= targetUnit.unitBody.bodyRange;
                arg.offset = offsetVec;

                UnitSpawnRequest request = new UnitSpawnRequest(new F32Vector3(owner.unitBody.position.x, new FFloat32(0), owner.unitBody.position.y),
                    m_spawnUnitId, owner.unitCreateInfo.ownerType, arg, 0);
                controller.spawner.RequestSpawn(request);
            }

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
