namespace Scramble.Stub.MasterDataModel
{
	/// <summary>
	/// 範囲の形状 (AttackRangeMasterData.range_typeN)
	/// </summary>
	public enum RangeShapeType
	{
		CIRCLE,		// 円
		RECTANGLE,	// 矩形
	}

	/// <summary>
	/// 単一範囲 (RangeMasterData) の形状: RangeShapeType と同じ値
	/// </summary>
	public enum _RangeShapeType
	{
		CIRCLE,
		RECTANGLE,
	}
}
