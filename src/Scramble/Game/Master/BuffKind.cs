namespace Scramble.Game.Master
{
	/// <summary>バフ種別 (UnitBuffMasterData.kind)</summary>
	public enum BuffKind
	{
		NONE = 0,
		BUFF,		// 強化: 同種は最大値のみ有効
		DEBUFF,		// 弱体: 同種は最小値のみ有効
		SPECIAL,	// 特殊: 重ねがけ

		DEBFF = DEBUFF,
		UP = BUFF,
		DOWN = DEBUFF,
	}
}
