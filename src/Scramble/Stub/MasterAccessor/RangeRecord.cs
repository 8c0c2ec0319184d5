/*
 * Wraps one range master entry, which holds an offset, a shape type and two size values. The debug
 * switch UseMasterData picks between the real lookup and RangeMaster.GetTestMaster, and no null
 * fallback is applied after either one.
 */
using UnityEngine;
using RangeMaster = Scramble.Stub.MasterDataModel.RangeMasterData;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.Stub.MasterAccessor
{
    public class RangeRecord
    {
        private RangeMaster m_master;

        private RangeRecord(int rangeId)
        {
            if (InGame.InGameDebugView.UseMasterData)
            {
                m_master = RangeMaster.GetMaster(rangeId);
            }
            else
            {
                m_master = RangeMaster.GetTestMaster(rangeId);
            }
        }

        /// <summary>
        /// The argument is used as the range id.
        /// </summary>
        public static RangeRecord Create(int unitId)
        {
            return new RangeRecord(unitId);
        }

        public int GetRangeId()
        {
            return m_master.m_id;
        }

        public FFloat32 GetOffsetX()
        {
            return m_master.m_offsetX;
        }

        public FFloat32 GetOffsetY()
        {
            return m_master.m_offsetY;
        }

        public MasterDataModel._RangeShapeType GetRangeShapeType()
        {
            return m_master.m_shapeType;
        }

        public FFloat32 GetRectangleWidth()
        {
            return m_master.m_width;
        }

        public FFloat32 GetRectangleHeight()
        {
            return m_master.m_height;
        }

        /// <summary>
        /// Circle radii reuse the rectangle fields: the minimum radius reads m_width and the
        /// maximum reads m_height. As a result, GetRectangleWidth and GetCircleRadiusMin return the
        /// same value.
        /// </summary>
        public FFloat32 GetCircleRadiusMin()
        {
            return m_master.m_width;
        }

        public FFloat32 GetCircleRadiusMax()
        {
            return m_master.m_height;
        }
    }
}
