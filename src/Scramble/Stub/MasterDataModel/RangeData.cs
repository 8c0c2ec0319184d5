/*
 * Holds one attack-range shape from master data: its kind plus its offset and size, each converted
 * from float to FFloat64 fixed point in the constructor and otherwise left as given.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.Stub.MasterDataModel
{
	/// <summary>
	/// 攻撃範囲の1形状: マスターの値のまま (AttackRangeRecord が縮尺を直す)
	/// </summary>
	public class RangeData
	{
		public RangeShapeType m_rangeType;
		public FFloat64 m_offsetX;
		public FFloat64 m_offsetY;
		public FFloat64 m_width;
		public FFloat64 m_height;

		public RangeData(RangeShapeType rangeType, float offsetX, float offsetY, float width, float height)
		{
			m_rangeType = rangeType;
			m_offsetX = new FFloat64(offsetX);
			m_offsetY = new FFloat64(offsetY);
			m_width = new FFloat64(width);
			m_height = new FFloat64(height);
		}
	}
}
