/*
 * Finds which field unit a tap landed on. TapUnitOnField asks InputChecker for the tapped point on
 * the field, keeps only BACHELOR, TOWER, FORT and CAMP units from the board, and tests each one
 * with GetCollisionCircleToPoint against a circle around that point. Every hit is wrapped in a
 * CollisionUnit that holds the unit and its squared distance to the tap. The hit with the smallest
 * squared distance is returned, or null when nothing was hit. All the math uses the fixed-point
 * types FFloat32 and F32Vector3.
 */
using Scramble.Game.Master;
using Scramble.InGame.View;
using PRIVAVO.Unity.FixedPoint;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// フィールドにいるユニットのステータス
    /// </summary>
    public class FieldUnitStatus : MonoBehaviour
    {
        /// <summary>
        /// フィールドタッチからユーザーの使い魔、または対象となる使い魔情報を送る
        /// </summary>
        public Unit TapUnitOnField(Board board)
        {
            // 使い魔のタップと判定する座標
            F32Vector3 targetPos = InputChecker.GetRaycastHitOnFieldPos(new Vector3(0f, 0f, 0f));

            // ユニットを取得
            List<Unit> allUnits = board.GetAllUnits();

            // 衝突候補軍
            List<CollisionUnit> collisionUnitList = new List<CollisionUnit>();

            // 各ユニットの当たり判定を調査
            foreach (Unit unit in allUnits)
            {
                // Units of any other type can never be picked by a tap, so they are skipped before
                // the distance test.
                if (unit.master.GetUnitType() != UnitMasterData.UnitType.BACHELOR && unit.master.GetUnitType() != UnitMasterData.UnitType.TOWER &&
                    unit.master.GetUnitType() != UnitMasterData.UnitType.FORT && unit.master.GetUnitType() != UnitMasterData.UnitType.CAMP)
                {
                    continue;
                }

                // The default hit radius is 0.5, so the squared limit is 0.25.
                FFloat32 radius = FFloat32.kHalf;

                // キャンプは候補を広げる
                if (unit.master.GetUnitType() == UnitMasterData.UnitType.CAMP)
                {
                    // Camps use a radius of 1.5, so the squared limit is 2.25, nine times the area
                    // of other units.
                    radius = FFloat32.k1_5;
                }

                CollisionUnit checkUnit = GetCollisionCircleToPoint(targetPos, radius, unit);


                // 衝突候補リストに格納する
                if (checkUnit != null)
                {
                    collisionUnitList.Add(checkUnit);
                }

            }

            // ユニット情報を返す
            if (collisionUnitList != null)
            {
                CollisionUnit candidate = null;
                // 1000 is the starting bound. Every stored squared distance is at most 2.25, so
                // any hit beats it. Because the test is strict, on a tie the unit that comes first
                // in GetAllUnits order wins.
                FFloat32 candidateVal = new FFloat32(1000);
                foreach (CollisionUnit targetUnit in collisionUnitList)
                {

                    if (targetUnit.distance < candidateVal)
                    {
                        candidate = targetUnit;
                        candidateVal = targetUnit.distance;
                    }

                }

                // With no hits, or with an empty board, candidate stays null and control reaches
                // the final return null.
                if (candidate != null)
                {
                    return candidate.unit;
                }

            }

            return null;
        }


        /// <summary>
        /// 衝突候補リストに格納する
        /// </summary>
        /// <param name="circlePosition">円の座標</param>
        /// <param name="radius">当たり判定のサイズ（半径）</param>
        /// <param name="targetUnit">判定したいユニット</param>
        /// <returns>衝突している場合は距離情報、していない場合はnull</returns>
        private CollisionUnit GetCollisionCircleToPoint(F32Vector3 circlePosition, FFloat32 radius, Unit targetUnit)
        {
            // The body position is 2D. Its y is compared with the tap's z below, so the field
            // plane is x/z in 3D and x/y on the body.
            F32Vector2 targetPosition = targetUnit.unitBody.position;

            // 空中なら、空中ようにYを変更
            if (targetUnit.master.IsMoveSky() == true)
            {
                // For units that move in the sky, the hit center is moved +0.8 along the depth
                // axis, so a tap must land that much further along it to hit them.
                targetPosition.y += new FFloat32(0.8f);
            }

            // The squared offsets are compared with radius squared, so no square root is needed.
            // For example, offsets of 0.3 and 0.4 give 0.09 + 0.16 = 0.25. That equals 0.5 squared
            // and still counts as a hit because the test is <=.
            FFloat32 targetX = (targetPosition.x - circlePosition.x) * (targetPosition.x - circlePosition.x);
            FFloat32 targetZ = (targetPosition.y - circlePosition.z) * (targetPosition.y - circlePosition.z);

            // 半径を使って当たり判定する
            FFloat32 targetLength = radius * radius;

            // 衝突判定
            if (targetX + targetZ <= targetLength)
            {
                // The stored value is the squared distance. This keeps the same order as the true
                // distance, which is all the nearest-unit search in TapUnitOnField needs.
                CollisionUnit collisionUnit = new CollisionUnit(targetUnit, targetX + targetZ);
                return collisionUnit;
            }

            return null;
        }

        /// <summary>
        /// 衝突したユニットを登録する
        /// </summary>
        private class CollisionUnit
        {
            private Unit m_unit = null;
            private FFloat32 m_distance = FFloat32.kZero;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="unit">衝突したユニット</param>
            /// <param name="distance">距離値</param>
            public CollisionUnit(Unit unit, FFloat32 distance)
            {
                m_unit = unit;
                m_distance = distance;
            }

            /// <summary>
            /// ユニット
            /// </summary>
            public Unit unit
            {
                get
                {
                    return m_unit;
                }
            }

            /// <summary>
            /// 距離
            /// </summary>
            public FFloat32 distance
            {
                get
                {
                    return m_distance;
                }
            }

            /// <summary>
            /// 距離情報を比較する
            /// </summary>
            /// <returns>true = 比較対象が近い、false = 距離の長い使い魔が近い</returns>
            public bool ComparerDistance(CollisionUnit unit)
            {
                // Returns true when the given unit's squared distance is strictly smaller than
                // this one's. Equal distances give false.
                return unit.distance < m_distance;
            }
        }
    }
}
