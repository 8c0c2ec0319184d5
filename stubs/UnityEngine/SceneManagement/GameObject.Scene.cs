// Stands in for Unity's UnityEngine.GameObject.scene: the scene an object was placed in (SceneManager places new objects when it next looks).
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed partial class GameObject
	{
		// 0: not placed yet; -1: made while no scene was loaded.
		internal int m_sceneHandle;
	}
}
