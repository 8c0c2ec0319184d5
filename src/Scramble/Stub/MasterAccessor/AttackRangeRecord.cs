/*
 * Gives read access to an attack range master made of several shape entries and scales stored
 * values back down. Offsets and circle radii are divided by 4, and rectangle width and height by
 * 2. An index past the entry list yields zero, or CIRCLE for the shape type. CreateSearchRange
 * builds an in-memory master with id -1 whose first circle gets four times the requested range, so
 * the divide-by-4 radius getters return the requested value.
 */
using System.Collections.Generic;
using UnityEngine;
using Scramble.Stub.MasterDataModel;
using Scramble.InGame;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.Stub.MasterAccessor
{
	/// <summary>
	/// 攻撃範囲情報
	/// </summary>
	public class AttackRangeRecord
	{
		private AttackRangeMasterData m_master = null;

		private AttackRangeRecord(int rangeId)
		{
			// Loads the real master while UseMasterData is true and the test master otherwise.
			if (InGameDebugView.UseMasterData) {
				m_master = AttackRangeMasterData.GetMaster(rangeId);
			} else {
				m_master = AttackRangeMasterData.GetTestMaster(rangeId);
			}
		}

		private AttackRangeRecord(float range)
		{
			// Only the first shape gets the value. Every other slot is a zero-sized circle at
			// offset 0.
			m_master = new AttackRangeMasterData( -1, RangeShapeType.CIRCLE, 0, 0, range, range, RangeShapeType.CIRCLE, 0, 0, 0, 0, RangeShapeType.CIRCLE, 0, 0, 0, 0, RangeShapeType.CIRCLE, 0, 0, 0, 0, RangeShapeType.CIRCLE, 0, 0, 0, 0, RangeShapeType.CIRCLE, 0, 0, 0, 0, RangeShapeType.CIRCLE, 0, 0, 0, 0, RangeShapeType.CIRCLE, 0, 0, 0, 0);
		}

		/// <summary>
		/// The argument is passed through unchanged as the range id.
		/// </summary>
		public static AttackRangeRecord Create(int unitId)
		{
			return new AttackRangeRecord(unitId);
		}

		public static AttackRangeRecord CreateSearchRange(float range) { // 範囲ID = -1
			// Example: range 2.5 is stored as 10, and GetCircleRadiusMin and Max divide that by 4
			// back to 2.5.
			return new AttackRangeRecord(range * 4);
		}

		// 取得.

		public int GetRangeId()
		{
			return m_master.m_id;
		}
		/// <summary>
		/// Built from the scaled getters below, so it is already divided by 4.
		/// </summary>
		public UnityEngine.Vector2 GetOffset(int index) { return new UnityEngine.Vector2(GetOffsetX(index).FloatValue, GetOffsetY(index).FloatValue); }
		/// <summary>
		/// Uses the halved rectangle width and height, even for circle entries.
		/// </summary>
		public UnityEngine.Vector2 GetSize(int index) { return new UnityEngine.Vector2(GetRectangleWidth(index).FloatValue, GetRectangleHeight(index).FloatValue); }

		// 設定リストで帰ってくるのは４倍の大きさが帰ってくるので４をわる
		public FFloat64 GetOffsetX(int index){ if (this.m_master.m_rangeData.Count - 1 < index)
			{
				return new FFloat64(0); 
			}
			// Example: a stored offset of 8 returns 2.
			return this.m_master.m_rangeData[index].m_offsetX / 4;	
		}
		public FFloat64 GetOffsetY(int index){ if (this.m_master.m_rangeData.Count - 1 < index)
			{
				return new FFloat64(0); 
			}
			return this.m_master.m_rangeData[index].m_offsetY / 4;	
		}

		/// <summary>
		/// An out-of-range index reports CIRCLE, which pairs with the zero sizes that the other
		/// getters return.
		/// </summary>
		public RangeShapeType GetRangeShapeType(int index) { if (this.m_master.m_rangeData.Count - 1 < index)
			{
				return RangeShapeType.CIRCLE;
			}
			return  this.m_master.m_rangeData[index].m_rangeType;	
		}
		/// <summary>
		/// The rectangle getters divide by 2, while the circle getters below read the same width
		/// and height fields divided by 4.
		/// </summary>
		public FFloat64 GetRectangleWidth(int index) { if (this.m_master.m_rangeData.Count - 1 < index)
			{
				return new FFloat64(0); 
			}
			// 幅が２倍で帰ってくるので２でわる
			return m_master.m_rangeData[index].m_width / 2;			
		}
		public FFloat64 GetRectangleHeight(int index) { if (this.m_master.m_rangeData.Count - 1 < index)
			{
				return new FFloat64(0); 
			}
			// 高さが２倍で帰ってくるので２でわる			
			return m_master.m_rangeData[index].m_height / 2;			
		}

		// 設定リストで帰ってくるのは４倍の大きさが帰ってくるので４をわる
		public FFloat64 GetCircleRadiusMin(int index) { if (this.m_master.m_rangeData.Count - 1 < index)
			{
				return new FFloat64(0); 
			}
			// A circle's minimum radius is read from the width field.
			return m_master.m_rangeData[index].m_width/4;	
		}
		// 設定リストで帰ってくるのは４倍の大きさが帰ってくるので４をわる
		public FFloat64 GetCircleRadiusMax(int index) { if (this.m_master.m_rangeData.Count - 1 < index)
			{
				return new FFloat64(0); 
			}
			// A circle's maximum radius is read from the height field.
			return m_master.m_rangeData[index].m_height/4;	
		}


		/// <summary>
		/// 範囲情報リスト.
		/// </summary>
		/// <returns>範囲情報リスト.</returns>
		public List<RangeData> GetAttackRangeList()
		{
			// Returns the master's own list with raw values, not scaled by 4 or 2. Changes to it
			// change this record.
			return m_master.m_rangeData;
		}


	}
}
