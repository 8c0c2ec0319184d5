namespace Scramble.InGame.Model
{
	/// <summary>
	/// カードの召喚操作 (オプションの「タップで召喚」)
	/// </summary>
	public enum SummonOption
	{
		DRAG_ONLY,
		DRAG_AND_TAP,
	}
}
