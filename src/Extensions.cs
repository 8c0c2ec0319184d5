/// <summary>
/// Small helpers on arrays.
/// </summary>
public static class Extensions
{
	/// <summary>
	/// Whether the array holds the value.
	/// </summary>
	public static bool Contains(this int[] array, int value)
	{
		return System.Array.IndexOf(array, value) >= 0;
	}
}
