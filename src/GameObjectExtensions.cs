using UnityEngine;

/// <summary>
/// Extension methods on GameObject.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// The object's own active flag (activeSelf), the value SetActive last set.
	/// </summary>
	public static bool GetActive(this GameObject gameObject)
	{
		return gameObject.activeSelf;
	}
}
