// Stands in for Unity's UnityEngine.AssetBundle and AssetBundleManifest: a bundle file that is there opens, one that is not gives null; Unity's bundle format is not read, so no asset comes out of it (null, as missing).
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
			return new AssetBundle { name = Path.GetFileName(path) };
		}

		public Object LoadAsset(string name, Type type) { return null; }

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleManifest : Object
	{
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
	}
}
