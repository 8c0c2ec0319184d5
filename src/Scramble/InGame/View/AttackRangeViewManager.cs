/*
 * Builds and removes the range markers around a unit from an AttackRangeRecord, choosing a circle
 * or a rectangle prefab for each entry. Pooled markers follow two separate lifecycles: the list
 * made by SetAttackRange and the single circle made by SetCircleRange; Terminate returns both to
 * the pool. SetAttackRangeServantStatus instead creates plain instances straight from the record
 * id, without the pool or any tracking. Every marker is parented to this object, so offsets are
 * local to it.
 */
using System;
using System.Linq;
using UnityEngine;
using Scramble.Stub.MasterAccessor;
using Scramble.Lib.Util;
using Scramble.Stub.MasterDataModel;
using ObjectPoolManager = Scramble.Lib.Util.ObjectPoolManager;

namespace Scramble.InGame.View
{
    public class AttackRangeViewManager : MonoBehaviour
    {
        [SerializeField] private GameObject m_attackRangeCirclePrefab;
        [SerializeField] private GameObject m_attackRangeRectPrefab;

        /// <summary>
        /// Starts as an empty array so that DeleteAttackRange has nothing to iterate when Terminate
        /// runs before any SetAttackRange call.
        /// </summary>
        private GameObject[] m_ranges = Enumerable.Empty<GameObject>().ToArray();

        /// <summary>
        /// The standalone circle from SetCircleRange and its component. They are kept apart from
        /// m_ranges so ResetCircleRange can move or resize the circle without creating it again.
        /// </summary>
        private GameObject m_range;
        private AttackRangeViewCircle m_circle;


        /// <summary>
        /// Releases the list markers first, then the standalone circle, and leaves both slots empty
        /// so either setup method can be called again.
        /// </summary>
        public void Terminate(ObjectPoolManager pool)
        {
            DeleteAttackRange(pool);
            DeleteCircleRange(pool);
        }
        /// <summary>
        /// Creates one pooled marker per entry in the record and replaces m_ranges with them. Only
        /// the markers from the latest call are released later, so call Terminate between calls if
        /// earlier markers must be removed.
        /// </summary>
        public void SetAttackRange(AttackRangeRecord range, float bodyRange, ObjectPoolManager pool, float damageExp = 1.0f)
        {
            var rangeNum = range.GetAttackRangeList().Count;
            m_ranges = new GameObject[rangeNum];
            for (var i = 0; i < rangeNum; i++) {
                var rangeShapeType = range.GetRangeShapeType(i);
                var offset = new Vector2(range.GetOffsetX(i).FloatValue, range.GetOffsetY(i).FloatValue);
                if (rangeShapeType == Stub.MasterDataModel.RangeShapeType.CIRCLE)
                {
                    m_ranges[i] = pool.InstantiatePrefab(m_attackRangeCirclePrefab, gameObject.transform);
                    var circleRange = m_ranges[i].GetComponent<AttackRangeViewCircle>();
                    // For a circle, the body range is added to the minimum radius before damageExp
                    // scales the result. Example: radius 1.5, bodyRange 0.5 and damageExp 1.5 give
                    // 3, which the circle then turns into blend weight 30.
                    var circleRangeSize = range.GetCircleRadiusMin(i).FloatValue + bodyRange;
                    circleRangeSize *= damageExp;
                    circleRange.SetRange(range.GetOffset(i), circleRangeSize);
                }
                else
                {
                    m_ranges[i] = pool.InstantiatePrefab(m_attackRangeRectPrefab, gameObject.transform);
                    var quadRange = m_ranges[i].GetComponent<AttackRangeViewQuad>();
                    // For a rectangle, bodyRange is not added; only damageExp scales width and
                    // height.
                    var quadWidth = range.GetRectangleWidth(i).FloatValue;
                    var quadHeight = range.GetRectangleHeight(i).FloatValue;
                    quadWidth *= damageExp;
                    quadHeight *= damageExp;
                    quadRange.SetRange(range.GetOffset(i), quadWidth, quadHeight);
                }
            }

        }
        /// <summary>
        /// Hands every tracked marker back to the pool and then resets the array to empty, so a
        /// second call does nothing.
        /// </summary>
        private void DeleteAttackRange(ObjectPoolManager pool)
        {
            foreach (var range in m_ranges)
            {
                pool.DestroyObject(range);
            }
            m_ranges = Enumerable.Empty<GameObject>().ToArray();
        }

        /// <summary>
        /// Creates a new pooled circle on every call and overwrites the previous reference. That
        /// means DeleteCircleRange releases only the most recent circle.
        /// </summary>
        public void SetCircleRange(Vector2 offset, float range, ObjectPoolManager pool)
        {
            m_range = pool.InstantiatePrefab(m_attackRangeCirclePrefab, gameObject.transform);
            m_circle = m_range.GetComponent<AttackRangeViewCircle>();
            m_circle.SetRange(offset, range);
        }
        /// <summary>
        /// Has no effect until SetCircleRange has run, and again after DeleteCircleRange clears
        /// m_circle.
        /// </summary>
        public void ResetCircleRange(Vector2 offset, float range)
        {
            if (m_circle != null)
            {
                m_circle.SetRange(offset, range);
            }
        }
        private void DeleteCircleRange(ObjectPoolManager pool)
        {
            if (m_range != null)
            {
                pool.DestroyObject(m_range);
                m_range = null;
            }
            m_circle = null;
        }

        /// <summary>
        /// Looks up the record by id and draws each entry at its raw size, with no bodyRange or
        /// damageExp. These instances are not stored in m_ranges, so DeleteAttackRange and
        /// Terminate do not remove them.
        /// </summary>
        public void SetAttackRangeServantStatus(int id)
        {
            var range = AttackRangeRecord.Create(id);
            for (var num = 0; num < range.GetAttackRangeList().Count; num++)
            {
                var rangeShapeType = range.GetRangeShapeType(num);
                var offset = new Vector2(range.GetOffsetX(num).FloatValue, range.GetOffsetY(num).FloatValue);
                GameObject tmp;
                if (rangeShapeType == Stub.MasterDataModel.RangeShapeType.CIRCLE)
                {
                    tmp = UnityEngine.Object.Instantiate(m_attackRangeCirclePrefab) as GameObject;
                    tmp.transform.SetParent(gameObject.transform);
                    // The local position, scale and rotation are reset after parenting, so only
                    // SetRange decides where the marker sits.
                    tmp.transform.localPosition = Vector3.zero;
                    tmp.transform.localScale = Vector3.one;
                    tmp.transform.localEulerAngles = Vector3.zero;
                    tmp.GetComponent<AttackRangeViewCircle>().SetRange( range.GetOffset(num), range.GetCircleRadiusMin(num).FloatValue);
                }
                else
                {
                    tmp = UnityEngine.Object.Instantiate(m_attackRangeRectPrefab) as GameObject;
                    tmp.transform.SetParent(gameObject.transform);
                    tmp.transform.localPosition = Vector3.zero;
                    tmp.transform.localScale = Vector3.one;
                    tmp.transform.localEulerAngles = Vector3.zero;
                    tmp.GetComponent<AttackRangeViewQuad>().SetRange( range.GetOffset(num), range.GetRectangleWidth(num).FloatValue, range.GetRectangleHeight(num).FloatValue);
                }
            }
        }
    }
}
