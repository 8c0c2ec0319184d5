// Stands in for Unity's UnityEngine.Resources: assets the host registers by path, else files under <data>/resources; only text and bytes (TextAsset) can be files, anything else is missing (null).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static string folder { get { return Path.Combine(Application.dataRoot, "resources"); } }

		static readonly System.Collections.Generic.Dictionary<string, Object> s_registered = new System.Collections.Generic.Dictionary<string, Object>();

		// The host (player/) puts the scene's prefabs here, as Unity's build would.
		public static void Register(string path, Object asset) { s_registered[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object registered;
			if (path != null && s_registered.TryGetValue(path, out registered) && systemTypeInstance != null && systemTypeInstance.IsInstanceOfType(registered)) return registered;
			if (string.IsNullOrEmpty(path) || systemTypeInstance == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			var file = Find(folder, path);
			return file == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest { m_asset = Load(path, type) };
			request.Complete();
			return request;
		}

		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }

		// The file at <root>/<path> given without its extension, as Unity names assets.
		internal static string Find(string root, string path)
		{
			var full = Path.Combine(root, path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			if (File.Exists(full)) return full;
			var files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			return files.Length > 0 ? files[0] : null;
		}
	}
}
