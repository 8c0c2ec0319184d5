/*
 * Describes a single range shape, with its offset and size held as fixed-point FFloat32. GetMaster
 * reads from the same attack range list in ServerDataPool that AttackRangeMasterData uses, but it
 * keeps only the record's first slot. GetTestMaster supplies hard-coded shapes for ids 90000 to
 * 90006 and returns null for any other id.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble
{
  namespace Stub
  {
    namespace MasterDataModel
    {
      public class RangeMasterData
      {
        public int m_id;
        public _RangeShapeType m_shapeType;
        public FFloat32 m_offsetX;
        public FFloat32 m_offsetY;
        public FFloat32 m_width;
        public FFloat32 m_height;

        private RangeMasterData(int id, _RangeShapeType shapeType, FFloat32 offsetX, FFloat32 offsetY, FFloat32 width, FFloat32 height)
        {
          this.m_id = id;
          this.m_shapeType = shapeType;
          this.m_offsetX = offsetX;
          this.m_offsetY = offsetY;
          this.m_width = width;
          this.m_height = height;
        }

        public static RangeMasterData GetMaster(int primaryKey)
        {
          // Unlike AttackRangeMasterData.GetMaster, this has no test-table fallback. The search
          // result, cast to the record type, goes straight to ConvertMasterData.
          return RangeMasterData.ConvertMasterData((ServerDataPool.Instance.GetList(ServerDataPool.eDataType.AttackRangeMasterData) as AttackRangeMasterList).Search(primaryKey.ToString()) as Scramble.Game.Master.AttackRangeMasterData);
        }

        private static RangeMasterData ConvertMasterData(Scramble.Game.Master.AttackRangeMasterData data)
        {
          // Only slot 1 is read: range_type1 is cast to _RangeShapeType, and the offsets and
          // lengths become FFloat32 values. Slots 2 to 8 are ignored.
          return new RangeMasterData(data.id, (_RangeShapeType) data.range_type1, new FFloat32(data.x_offset1), new FFloat32(data.y_offset1), new FFloat32(data.x_length1), new FFloat32(data.y_length1));
        }

        /// <summary>
        /// The ids match those of the other test tables, but not every shape does. Here 90006 is a
        /// 10×10 circle, whereas AttackRangeMasterData's table gives a rectangle. Here 90001 is a
        /// 0.2×1 rectangle offset by 0.5 on y.
        /// </summary>
        public static RangeMasterData GetTestMaster(int unitId)
        {
          RangeMasterData rangeMasterData = null;
          switch (unitId)
          {
            case 90000:
              rangeMasterData = new RangeMasterData(unitId, _RangeShapeType.CIRCLE, new FFloat32(0.0f), new FFloat32(0.0f), new FFloat32(1f), new FFloat32(1f));
              break;
            case 90001:
              rangeMasterData = new RangeMasterData(unitId, _RangeShapeType.RECTANGLE, new FFloat32(0.0f), new FFloat32(0.5f), new FFloat32(0.2f), new FFloat32(1f));
              break;
            case 90002:
              rangeMasterData = new RangeMasterData(unitId, _RangeShapeType.CIRCLE, new FFloat32(0.0f), new FFloat32(0.0f), new FFloat32(0.5f), new FFloat32(0.5f));
              break;
            case 90003:
              rangeMasterData = new RangeMasterData(unitId, _RangeShapeType.CIRCLE, new FFloat32(0.0f), new FFloat32(0.0f), new FFloat32(1f), new FFloat32(1f));
              break;
            case 90004:
              rangeMasterData = new RangeMasterData(unitId, _RangeShapeType.CIRCLE, new FFloat32(0.0f), new FFloat32(0.0f), new FFloat32(2f), new FFloat32(2f));
              break;
            case 90005:
              rangeMasterData = new RangeMasterData(unitId, _RangeShapeType.RECTANGLE, new FFloat32(0.0f), new FFloat32(0.0f), new FFloat32(10f), new FFloat32(6f));
              break;
            case 90006:
              rangeMasterData = new RangeMasterData(unitId, _RangeShapeType.CIRCLE, new FFloat32(0.0f), new FFloat32(0.0f), new FFloat32(10f), new FFloat32(10f));
              break;
          }
          return rangeMasterData;
        }
      }
    }
  }
}
