// Stands in for Unity's UnityEngine.SceneManagement.SceneManager: a scene is made by the builder the host registered for its name; loads and unloads finish on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal class Entry
		{
			public int handle;
			public string key, name, path;
			public bool loaded;
		}

		class Pending
		{
			public AsyncOperation op;
			public Action finish;
			public int frame;
		}

		class Builder
		{
			public string key;
			public Action<Scene> build;
		}

		static readonly List<Builder> s_builders = new List<Builder>();
		static readonly List<Entry> s_loaded = new List<Entry>();
		static readonly List<Pending> s_pending = new List<Pending>();
		static Entry s_active, s_building;
		static int s_nextHandle;

		static SceneManager() { FrameLoop.BeforeUpdate += Tick; }

		// The host's part: the builder makes the scene's objects (e.g. "Scenes/Title", or "Root").
		public static void RegisterBuilder(string name, Action<Scene> build)
		{
			s_builders.RemoveAll(b => Same(b.key, name));
			s_builders.Add(new Builder { key = name, build = build });
		}

		public static int sceneCount { get { return s_loaded.Count; } }

		public static Scene GetSceneAt(int index)
		{
			if (index < 0 || index >= s_loaded.Count) throw new ArgumentException("Invalid scene index " + index);
			return new Scene(s_loaded[index].handle);
		}

		public static Scene GetSceneByName(string name)
		{
			var e = s_loaded.Find(x => Same(x.key, name) || Same(x.name, name));
			return new Scene(e == null ? 0 : e.handle);
		}

		public static Scene GetSceneByPath(string scenePath)
		{
			var e = s_loaded.Find(x => Same(x.path, scenePath));
			return new Scene(e == null ? 0 : e.handle);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			var builder = FindBuilder(sceneName);
			if (builder == null) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because no builder was registered for it"); return; }
			Load(builder, mode);
		}

		// An unknown name gives an operation that completes with no scene.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var builder = FindBuilder(sceneName);
			if (builder == null) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because no builder was registered for it");
			return Later(() => { if (builder != null) Load(builder, mode); });
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

		// The scene's objects are destroyed at the end of this frame; the operation is done on the next.
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var e = FindEntry(scene.handle);
			if (e == null) return null;
			Unload(e);
			return Later(null);
		}

		// For FrameLoop.Reset: no scene loaded, none pending (the host's builders stay).
		internal static void ResetAll()
		{
			s_loaded.Clear();
			s_pending.Clear();
			s_active = s_building = null;
		}

		internal static Entry FindEntry(int handle) { return handle == 0 ? null : s_loaded.Find(e => e.handle == handle); }

		// Places the objects not yet in a scene into the one given, else into the active scene.
		internal static void Place(int handle)
		{
			if (handle == 0) handle = s_building != null ? s_building.handle : s_active != null ? s_active.handle : -1;
			foreach (var go in GameObject.s_all)
				if (go.m_sceneHandle == 0) go.m_sceneHandle = handle;
		}

		static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

		static string LastPart(string key) { return key.Substring(key.LastIndexOf('/') + 1); }

		static Builder FindBuilder(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			return s_builders.Find(b => Same(b.key, name) || Same("Assets/" + b.key + ".unity", name))
				?? s_builders.Find(b => Same(LastPart(b.key), name));
		}

		static void Load(Builder builder, LoadSceneMode mode)
		{
			Place(0);
			if (mode == LoadSceneMode.Single)
				foreach (var old in s_loaded.ToArray()) Unload(old);
			var e = new Entry
			{
				handle = ++s_nextHandle, key = builder.key, name = LastPart(builder.key),
				path = "Assets/" + builder.key + ".unity", loaded = true
			};
			s_loaded.Add(e);
			if (s_active == null) s_active = e;
			var outer = s_building;
			s_building = e;
			try { builder.build(new Scene(e.handle)); }
			finally { Place(e.handle); s_building = outer; }
			if (mode == LoadSceneMode.Single) s_active = e;
		}

		static void Unload(Entry e)
		{
			foreach (var root in new Scene(e.handle).GetRootGameObjects()) Object.Destroy(root);
			e.loaded = false;
			s_loaded.Remove(e);
			if (s_active == e) s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
		}

		static AsyncOperation Later(Action finish)
		{
			var op = new AsyncOperation();
			s_pending.Add(new Pending { op = op, finish = finish, frame = Time.frameCount });
			return op;
		}

		// Runs before each frame's Update: finishes the operations started in an earlier frame.
		static void Tick()
		{
			foreach (var p in s_pending.ToArray())
			{
				if (p.frame == Time.frameCount) continue;
				if (!p.op.allowSceneActivation) continue;
				s_pending.Remove(p);
				if (p.finish != null) p.finish();
				p.op.Complete();
			}
		}
	}
}
