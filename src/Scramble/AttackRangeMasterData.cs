/*
 * Builds attack range records that hold up to eight shape entries, each with a type, an offset and
 * a size. GetMaster looks the key up in the attack range list held by ServerDataPool. When the
 * search finds nothing, it falls back to the hard-coded GetTestMaster table; otherwise
 * ConvertMasterData copies the record's eight slots across. Every path goes through the
 * constructor, which drops slots whose width and height are both zero, so unused slots never reach
 * m_rangeData.
 */
using System.Collections.Generic;

namespace Scramble
{
	namespace Stub
	{
		namespace MasterDataModel
		{
			public class AttackRangeMasterData
			{
				public int m_id;
				/// <summary>
				/// Holds the kept slots in their original order, 1 to 8. If slot 1 is zero-sized,
				/// index 0 holds slot 2. The list is empty if every slot is zero-sized.
				/// </summary>
				public List<RangeData> m_rangeData;
				
				public AttackRangeMasterData (int recordId, 
				                              RangeShapeType rangeType1, float offsetX1, float offsetY1, float width1, float height1,
				                              RangeShapeType rangeType2, float offsetX2, float offsetY2, float width2, float height2,
				                              RangeShapeType rangeType3, float offsetX3, float offsetY3, float width3, float height3,
				                              RangeShapeType rangeType4, float offsetX4, float offsetY4, float width4, float height4,
				                              RangeShapeType rangeType5, float offsetX5, float offsetY5, float width5, float height5,
				                              RangeShapeType rangeType6, float offsetX6, float offsetY6, float width6, float height6,
				                              RangeShapeType rangeType7, float offsetX7, float offsetY7, float width7, float height7,
				                              RangeShapeType rangeType8, float offsetX8, float offsetY8, float width8, float height8)
				{
		  			m_id = recordId;
					m_rangeData = new List<RangeData>();
					m_rangeData.Add( new RangeData( rangeType1, offsetX1, offsetY1, width1, height1 ) );
					m_rangeData.Add( new RangeData( rangeType2, offsetX2, offsetY2, width2, height2 ) );
					m_rangeData.Add( new RangeData( rangeType3, offsetX3, offsetY3, width3, height3 ) );
					m_rangeData.Add( new RangeData( rangeType4, offsetX4, offsetY4, width4, height4 ) );
					m_rangeData.Add( new RangeData( rangeType5, offsetX5, offsetY5, width5, height5 ) );
					m_rangeData.Add( new RangeData( rangeType6, offsetX6, offsetY6, width6, height6 ) );
					m_rangeData.Add( new RangeData( rangeType7, offsetX7, offsetY7, width7, height7 ) );
					m_rangeData.Add( new RangeData( rangeType8, offsetX8, offsetY8, width8, height8 ) );
				
					// Walks from the end so that removing an entry does not shift the entries
					// still to be visited.
					for( int i = m_rangeData.Count - 1; i >= 0; i-- )
					{
						// An entry is removed only when both sizes are zero. A slot with width 0
						// and height 5 is kept. In the test records, the seven trailing 0,0,0,0
						// circles are removed and only the first shape is left.
						if( m_rangeData[i].m_width == 0 && m_rangeData[i].m_height == 0 )
						{
							m_rangeData.Remove(m_rangeData[i]);
						}
					}
	  			}
				
				public static AttackRangeMasterData GetMaster (int primaryKey)
				{
					Scramble.Game.Master.AttackRangeMasterData start = null;
					Scramble.Game.Master.AttackRangeMasterList list = Scramble.Lib.Api.ServerDataPool.Instance.GetList (Scramble.Lib.Api.ServerDataPool.eDataType.AttackRangeMasterData) as Scramble.Game.Master.AttackRangeMasterList ;
					AttackRangeMasterData ret = null;
					// The list is searched by the key's string form, so a key of 90005 is looked
					// up as "90005".
					start = list.Search(primaryKey.ToString()) as Scramble.Game.Master.AttackRangeMasterData;
					// A key missing from the server list still yields a record, taken from the
					// test table, so GetMaster itself never returns null.
					if( start == null ) {
						ret = GetTestMaster( primaryKey );
					}
					else {
						ret = ConvertMasterData( start );
					}
	  				return ret;
	  			}
				private static AttackRangeMasterData ConvertMasterData( Scramble.Game.Master.AttackRangeMasterData data )
				{
					// For null input, this returns id 0 with one circle of size 1×1 at offset 0,0.
					// GetMaster checks for null before calling, so this path is reached only by
					// direct calls.
					if (data == null)
					{
						AttackRangeMasterData fallbackMaster = new AttackRangeMasterData(0, RangeShapeType.CIRCLE,0,0,1,1, RangeShapeType.CIRCLE,0,0,0,0, RangeShapeType.CIRCLE,0,0,0,0, RangeShapeType.CIRCLE,0,0,0,0, RangeShapeType.CIRCLE,0,0,0,0, RangeShapeType.CIRCLE,0,0,0,0, RangeShapeType.CIRCLE,0,0,0,0, RangeShapeType.CIRCLE,0,0,0,0);
						
						return fallbackMaster;
					}
					// Slot n takes range_typen cast to RangeShapeType, x_offsetn and y_offsetn as
					// the offset, and x_lengthn and y_lengthn as width and height.
					AttackRangeMasterData master = new AttackRangeMasterData(data.id, (RangeShapeType)data.range_type1, data.x_offset1, data.y_offset1, data.x_length1, data.y_length1, (RangeShapeType)data.range_type2, data.x_offset2, data.y_offset2, data.x_length2, data.y_length2, (RangeShapeType)data.range_type3, data.x_offset3, data.y_offset3, data.x_length3, data.y_length3, (RangeShapeType)data.range_type4, data.x_offset4, data.y_offset4, data.x_length4, data.y_length4, (RangeShapeType)data.range_type5, data.x_offset5, data.y_offset5, data.x_length5, data.y_length5, (RangeShapeType)data.range_type6, data.x_offset6, data.y_offset6, data.x_length6, data.y_length6, (RangeShapeType)data.range_type7, data.x_offset7, data.y_offset7, data.x_length7, data.y_length7, (RangeShapeType)data.range_type8, data.x_offset8, data.y_offset8, data.x_length8, data.y_length8);
					
					return master;
				}
				
				/// <summary>
				/// Returns a record with a single shape for any id, because all seven of the other
				/// slots are zero-sized and get pruned.
				/// </summary>
				public static AttackRangeMasterData GetTestMaster (int recordId)
				{
					AttackRangeMasterData tempMaster = null;
					
					switch (recordId)
					{
					// Ids 90000 and 90003 give the same 1×1 circle; 90002 gives a 0.5×0.5 circle
					// and 90004 a 2×2 circle.
					case 90000:
						tempMaster = new AttackRangeMasterData(recordId, RangeShapeType.CIRCLE,0,0,1,1,     RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0);
						break;
					case 90002:
						tempMaster = new AttackRangeMasterData(recordId, RangeShapeType.CIRCLE,0,0,0.5f,0.5f, RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0);
						break;
					case 90003:
						tempMaster = new AttackRangeMasterData(recordId, RangeShapeType.CIRCLE,0,0,1,1,     RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0);
						break;
					case 90004:
						tempMaster = new AttackRangeMasterData(recordId, RangeShapeType.CIRCLE,0,0,2,2,     RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0);
						break;
					case 90005:
						tempMaster = new AttackRangeMasterData(recordId, RangeShapeType.RECTANGLE,0,0,10,6, RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0);
						break;
					case 90006:
						tempMaster = new AttackRangeMasterData(recordId, RangeShapeType.RECTANGLE,0,0,10,10, RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0);
						break;
					// Any unlisted id, including 90001, gets the same 10×10 rectangle as 90006.
					default:
						tempMaster = new AttackRangeMasterData(recordId, RangeShapeType.RECTANGLE,0,0,10,10, RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0,    RangeShapeType.CIRCLE,0,0,0,0);
						break;
					}
					return tempMaster;
				}
			}
		}
	}
}
