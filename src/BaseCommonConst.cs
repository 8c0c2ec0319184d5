/// <summary>
/// Constants shared by the game.
/// </summary>
public static class BaseCommonConst
{
	/// <summary>
	/// Lengths of time in seconds.
	/// </summary>
	public static class ConstTime
	{
		public const long MIN_SEC = 60;
		public const long HOUR_SEC = 60 * MIN_SEC;
		public const long DAY_SEC = 24 * HOUR_SEC;
	}
}
