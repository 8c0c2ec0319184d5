// Stands in for Unity's UnityEngine.SceneManagement.Scene and LoadSceneMode: a handle to a scene that SceneManager loaded.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly int m_handle;

		internal Scene(int handle) { m_handle = handle; }

		SceneManager.Entry entry { get { return SceneManager.FindEntry(m_handle); } }

		public int handle { get { return m_handle; } }
		public bool IsValid() { return entry != null; }
		public string name { get { var e = entry; return e == null ? null : e.name; } }

		// The scene's top-level objects in creation order (none for an invalid scene).
		public GameObject[] GetRootGameObjects()
		{
			var roots = new List<GameObject>();
			if (IsValid())
			{
				SceneManager.Place(0);
				foreach (var go in GameObject.s_all.ToArray())
					if (go != null && !go.m_isAsset && !go.m_dontDestroyOnLoad && go.transform.parent == null && go.m_sceneHandle == m_handle)
						roots.Add(go);
			}
			return roots.ToArray();
		}

		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_handle == m_handle; }
		public override int GetHashCode() { return m_handle; }
	}
}
