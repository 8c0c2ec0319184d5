// Stands in for Unity's prefab assets as the host makes them (player/): a template never active itself, cloned active by Instantiate.
namespace UnityEngine
{
	public sealed partial class GameObject
	{
		public static GameObject CreatePrefab(string name) { return CreateAsset(name); }
	}
}
