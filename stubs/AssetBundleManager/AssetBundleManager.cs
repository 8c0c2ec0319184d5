// Stand-in for Unity's AssetBundleManager sample (AssetBundles): its load operations, platform folder name and manager; the game loads bundles through its own AssetManager.
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current { get { return null; } }
		public bool MoveNext() { return !IsDone(); }
		public void Reset() { }

		public abstract bool Update();
		public abstract bool IsDone();
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : Object;
		public abstract Object GetAsset();
	}

	public static class AssetBundleManager
	{
		// No load goes through the sample's manager: nothing is ever in progress.
		public static bool IsLoading() { return false; }
	}

	public static class Utility
	{
		public static string GetPlatformName()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android: return "Android";
				case RuntimePlatform.IPhonePlayer: return "iOS";
				default: return null;
			}
		}
	}
}
