namespace Scramble.InGame.Model
{
	/// <summary>
	/// 対戦結果 (盤面のプラス側から見た結果): DRAW is also the value before the match ends.
	/// </summary>
	public enum ResultType
	{
		DRAW,
		POSITIVE_SIDE_WIN,
		POSITIVE_SIDE_LOSE,
		RETIRE,
	}
}
