// Stands in for Utage's extension methods (UtageExtensions) that the game's copies of Utage classes call.
using UnityEngine;

namespace UtageExtensions
{
	public static class UtageExtensionsTransform
	{
		// Makes a child object of that name under the transform and adds the component to it.
		public static T AddChildGameObjectComponent<T>(this Transform transform, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(transform, false);
			return go.AddComponent<T>();
		}
	}
}
