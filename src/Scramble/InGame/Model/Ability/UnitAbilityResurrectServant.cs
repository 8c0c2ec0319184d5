/*
 * Revives allied units that died moments ago, one at a time, as the unit each corpse's
 * resurrectUnitId names, at a free spot inside the owner's attack range. Each SolveAbility call
 * scans the owner side's dead units and queues fresh deaths, recording their createId so none is
 * taken twice. It then ticks an interval counter and, once that runs out, spawns the oldest queued
 * unit. The spawn point comes from a ray cast in a random area and fan slice of the range, with
 * the parts covered by units' bodies cut away; if ten tries leave nothing, the owner's position is
 * used.
 */
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using System.Linq;

namespace Scramble.InGame.Model.Ability
{
    //仲間を蘇生するスキル
    public class UnitAbilityResurrectServant : UnitAbilityBase
    {
        /// <summary>
        /// Fraction of HP the revived unit starts with: parameter 0 is a percentage, so 50 gives
        /// 0.5.
        /// </summary>
        private FFloat32 m_hpRate;
        //すでに蘇生した個体ID
        private List<int> resurrectedUnitID;

        //ばらつき計算用
        private Disperser m_disperser;
        /// <summary>
        /// Most spawn-point attempts per revival; if all fail, the spawn stays at the owner's
        /// position.
        /// </summary>
        private const int LOT_MAX = 10;
        /// <summary>
        /// Width in degrees of each fan slice; fanIndex 2 covers angles from 90 to 135.
        /// </summary>
        private const int FAN_DIV_ANGLE = 45;

        /// <summary>
        /// FIFO queue of corpses waiting to be revived; only the first one is spawned when the
        /// interval runs out.
        /// </summary>
        private List<Unit> m_waitResurrectUnits;
        /// <summary>
        /// Milliseconds left before the next revival may spawn. It keeps falling while the queue is
        /// empty, so a unit queued after a pause spawns in the same call that queues it.
        /// </summary>
        private int m_intervalCount;
        /// <summary>
        /// Delay between consecutive revivals, read from parameter 1 and rounded.
        /// </summary>
        private int m_intervalTime;

		public UnitAbilityResurrectServant( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            m_hpRate = (FFloat32)(abilityRecord.GetParameterFx(0) / 100);
            resurrectedUnitID = new List<int>();
            m_waitResurrectUnits = new List<Unit>();
            m_intervalCount = 0;
            m_intervalTime = abilityRecord.GetParameterFx(1).Round();
            // The disperser is sized by the number of entries in the owner's attack range list,
            // which areaIndex then picks from.
            m_disperser = new Disperser(owner.unitAttack.attackRange.GetAttackRangeList().Count);
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            List<Unit> units = controller.board.GetDeadUnits(Utility.GetBoardSide(owner.unitCreateInfo.ownerType));
            for (int i = 0; i < units.Count; i++)
            {
                var unit = units[i];
                // すでに蘇生済みならスキップ
                bool check = false;
                for (int j = 0; j < resurrectedUnitID.Count; j++)
                {
                    if (resurrectedUnitID[j] == unit.unitCreateInfo.createId)
                    {
                        check = true;
                        break;
                    }
                }

                if (check) continue;
                // A unit already flagged as resurrected is never revived again.
                if (unit.unitHelth.isResurrect) continue;

                // 死亡後一定時間過ぎたらスキップ
                if (controller.time.boardTime.milliSec - unit.deadTime <= 100)
                {
                    // Only deaths at most 100 ms old pass: a unit that died at 5000 is taken at
                    // board time 5100 but not at 5101. The ID is recorded even when there is
                    // nothing to revive, so the corpse is never checked again; older deaths are
                    // not recorded but fail this test on every later call.
                    resurrectedUnitID.Add(unit.unitCreateInfo.createId);
                    // 蘇生ユニットがいるなら復活キューに入れる(蘇生時に別のスポーン系アビリティが走りユニットIDが変更されてしまった場合に備えて遅延)
                    var resurrectUnitId = unit.resurrectUnitId;
                    // Zero means no form to revive into, so such a corpse is only recorded.
                    if (resurrectUnitId != 0)
                    {
                        m_waitResurrectUnits.Add(unit);
                    }
                }
            }

            // Counts down by one simulation step per call, whether or not anything is queued.
            m_intervalCount -= TimeManager.RESOLUTION_MSEC;
            if (m_intervalCount <= 0 && m_waitResurrectUnits.Count > 0)
            {
                // Takes the oldest queued corpse; its resurrectUnitId is read now, at spawn time,
                // rather than when it was queued.
                Unit target = m_waitResurrectUnits[0];
                int resurrectUnitId = target.resurrectUnitId;
                F32Vector2 spawnPos = owner.unitBody.position;

                //自分の当たり判定内の中でランダムで取得
                var range = owner.unitAttack.attackRange;

                // Record of the unit to spawn, at the owner's rarity and the corpse's level; here
                // only its collision width is used, to keep the new unit clear of others.
                var record = Scramble.Stub.MasterAccessor.UnitRecord.Create(resurrectUnitId, owner.rarity, target.unitCreateInfo.nowlevel);
                // Deferred query for the bodies of all units the owner's range hits; being lazy,
                // it is evaluated again on every attempt.
                var bodyList = controller.board.GetAllUnits().Where(u => UnitAttackBase.isHitUnit(owner, range, u,u.unitBody.GetCollision(), controller, false)).Select(u => u.unitBody);

                for (int i = 0; i < LOT_MAX; i++)
                {
                    m_disperser.Lot();
                    var col = UnitAttackBase.CreateRangeCollision(owner, range, m_disperser.areaIndex);
                    // Random angle inside the chosen fan slice, e.g. fanIndex 1 gives a value
                    // between 45 and 90.
                    FFloat32 ang = new FFloat32(Scramble.InGame.Util.InGameRand.RangeInt(FAN_DIV_ANGLE * m_disperser.fanIndex, FAN_DIV_ANGLE * m_disperser.fanIndex + FAN_DIV_ANGLE));
                    // Ray from the chosen range area's weight point out to its edge at that angle.
                    var seg = new LineSegment(){start = col.weightPoint, end = Collision.MathCollision.GetPointOnTheCircumference(col, ang), used = true};
                    // Pulls the end back toward the start by the new unit's collision width, so a
                    // unit placed at the end stays inside the area.
                    seg.end += (seg.start - seg.end).Normalize() * record.GetCollisionWidth();

                    // 直線と円の当たり判定で交点が存在する場合は円と直線が交わっている。
                    var pointList = new List<LineSegment>(32) {seg};
                    foreach (var body in bodyList)
                    {
                        // j is fixed before the loop, so pieces split off against this body are
                        // not tested against it again; later bodies still test them.
                        for (int j = pointList.Count, l = 0; l < j; ++l)
                        {
                            var p = pointList[l];
                            if (!p.used) continue;

                            F32Vector2[] container = null;
                            // Each body's circle is widened by the new unit's collision width, so
                            // any point that is kept leaves room for the new unit's whole body.
                            var result = Collision.MathCollision.GetIntersectionPoints(out container, p.start, p.end, body.position, body.bodyRange + record.GetCollisionWidth());
                            switch (result)
                            {
                                // Segment lies wholly inside the circle, so it is dropped.
                                case Collision.MathCollision.CircleIntersectionResult.ContainsAll:
                                    pointList[l] = new LineSegment() {used = false};
                                    break;
                                // Start inside: the start moves to the crossing point, keeping the
                                // outside part.
                                case Collision.MathCollision.CircleIntersectionResult.ContainsStart:
                                    pointList[l] = new LineSegment() {start = container[0], end = pointList[l].end, used = true};
                                    break;
                                // End inside: the end moves to the crossing point.
                                case Collision.MathCollision.CircleIntersectionResult.ContainsEnd:
                                    pointList[l] = new LineSegment() {start = pointList[l].start, end = container[0], used = true};
                                    break;
                                // Passes through: the segment splits into
                                // start-to-nearest-crossing and nearest-crossing-to-end, dropping
                                // the middle.
                                case Collision.MathCollision.CircleIntersectionResult.HasIntersect:
                                    var start = pointList[l].start;
                                    var end = pointList[l].end;
                                    pointList[l] = new LineSegment() {start = start, end = Collision.MathCollision.GetNearest(start, container), used = true};
                                    pointList.Add( new LineSegment() {start = Collision.MathCollision.GetNearest(end, container), end = end, used = true});
                                    break;
                            }
                        }
                    }
                    // 生成できない場合は配置キューから削除
                    pointList = pointList.Where(s => s.used).ToList();
                    // A random surviving segment and a random point along it become the spawn
                    // point, and the remaining attempts are skipped.
                    if (pointList.Any())
                    {
                        LineSegment posSegment = pointList[Scramble.InGame.Util.InGameRand.RangeInt(0, pointList.Count())];
                        var p = (posSegment.end - posSegment.start).Normalize();
                        var d = F32Vector2.Distance(posSegment.end, posSegment.start);
                        spawnPos = posSegment.start + p * d * new FFloat32(Scramble.InGame.Util.InGameRand.RangeFloat(0f, 1f));
                        m_disperser.FixLot();
                        break;
                    }
                    else
                    {
                        // Nothing is free for this area and angle; the next pass draws a fresh
                        // lot.
                        m_disperser.FixLot();
                    }
                }

                // The spawn copies the corpse's level and card, costs no mana, applies the HP rate
                // and mutes the spawn voice.
                UnitArgBase arg = new UnitArgBase();
                arg.nowLevel = target.unitCreateInfo.nowlevel;
                arg.SetCardID(target.unitCreateInfo.cardRecord.GetID());
                arg.reductionMana = FFloat32.kZero;
                arg.SetResurrectHpRate(m_hpRate);
                arg.isPlaySpawnVoice = false;

                // The 2D point's y becomes the 3D z, at height zero.
                UnitSpawnRequest request = new UnitSpawnRequest(new F32Vector3(spawnPos.x, FFloat32.kZero, spawnPos.y), resurrectUnitId, target.unitCreateInfo.ownerType, arg, 0);
                controller.spawner.RequestSpawn(request);
                // Dequeues the corpse and restarts the interval, so the next revival waits
                // m_intervalTime ms.
                m_waitResurrectUnits.Remove(target);
                m_intervalCount = m_intervalTime;
            }
        }
    }
}
