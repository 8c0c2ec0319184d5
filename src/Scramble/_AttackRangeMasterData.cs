/*
 * Links an attack record to five range ids, one per slot. ConvertMasterData fills them from
 * range_type1 to range_type5 of the server attack range record, looked up by key through
 * ServerDataPool. GetTestMaster maps test ids 90000 and 90002 to 90006 to a first range with the
 * same number and sets the other four to 0. Any other id gets 90001, which
 * RangeMasterData.GetTestMaster defines as a 0.2×1 rectangle.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble
{
  namespace Stub
  {
    namespace MasterDataModel
    {
      public class _AttackRangeMasterData
      {
        public int m_id;
        public int m_rangeId1;
        public int m_rangeId2;
        public int m_rangeId3;
        public int m_rangeId4;
        public int m_rangeId5;

        public _AttackRangeMasterData(int recordId, int range1Id, int range2Id, int range3Id, int range4Id, int range5Id)
        {
          this.m_id = recordId;
          this.m_rangeId1 = range1Id;
          this.m_rangeId2 = range2Id;
          this.m_rangeId3 = range3Id;
          this.m_rangeId4 = range4Id;
          this.m_rangeId5 = range5Id;
        }

        public static _AttackRangeMasterData GetMaster(int primaryKey)
        {
          return _AttackRangeMasterData.ConvertMasterData((ServerDataPool.Instance.GetList(ServerDataPool.eDataType.AttackRangeMasterData) as AttackRangeMasterList).Search(primaryKey.ToString()) as Scramble.Game.Master.AttackRangeMasterData);
        }

        private static _AttackRangeMasterData ConvertMasterData(Scramble.Game.Master.AttackRangeMasterData data)
        {
          // The server's range type fields are stored as range ids. Only the first five of the
          // record's slots are carried over.
          return new _AttackRangeMasterData(data.id, data.range_type1, data.range_type2, data.range_type3, data.range_type4, data.range_type5);
        }

        public static _AttackRangeMasterData GetTestMaster(int recordId)
        {
          _AttackRangeMasterData rangeMasterData = null;
          switch (recordId)
          {
            case 90000:
              rangeMasterData = new _AttackRangeMasterData(recordId, 90000, 0, 0, 0, 0);
              break;
            case 90002:
              rangeMasterData = new _AttackRangeMasterData(recordId, 90002, 0, 0, 0, 0);
              break;
            case 90003:
              rangeMasterData = new _AttackRangeMasterData(recordId, 90003, 0, 0, 0, 0);
              break;
            case 90004:
              rangeMasterData = new _AttackRangeMasterData(recordId, 90004, 0, 0, 0, 0);
              break;
            case 90005:
              rangeMasterData = new _AttackRangeMasterData(recordId, 90005, 0, 0, 0, 0);
              break;
            case 90006:
              rangeMasterData = new _AttackRangeMasterData(recordId, 90006, 0, 0, 0, 0);
              break;
            // Unlisted ids, 90001 among them, point their first range at 90001.
            default:
              rangeMasterData = new _AttackRangeMasterData(recordId, 90001, 0, 0, 0, 0);
              break;
          }
          return rangeMasterData;
        }
      }
    }
  }
}
