// Stands in for Unity's engine core: the MonoBehaviour message calls (Awake, OnEnable, Start, Update, ...), by reflection cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		// Live behaviours in the order they were added.
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		// The behaviour whose message or coroutine step runs now (null between them).
		internal static MonoBehaviour running;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The parameterless message method of this name, looked up the type chain (private ones too).
		internal static MethodInfo Find(Type type, string name)
		{
			Dictionary<string, MethodInfo> map;
			if (!s_methods.TryGetValue(type, out map)) s_methods[type] = map = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (map.TryGetValue(name, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(Flags))
					if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			map[name] = m;
			return m;
		}

		internal static object Call(MonoBehaviour b, string name)
		{
			var m = Find(b.GetType(), name);
			if (m == null) return null;
			var outer = running;
			running = b;
			try { return m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, b); }
			finally { running = outer; }
			return null;
		}

		// Calls a method by name with zero or one argument (Invoke, StartCoroutine(string), SendMessage).
		internal static object CallByName(MonoBehaviour b, string name, object arg)
		{
			MethodInfo found = null;
			for (var t = b.GetType(); t != null && found == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(Flags))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 || (n == 1 && (arg == null || mi.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))) { found = mi; break; }
				}
			if (found == null) return null;
			try { return found.Invoke(b, found.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, b); }
			return null;
		}

		internal static bool CallMessage(MonoBehaviour b, string name, object arg)
		{
			bool exists = false;
			for (var t = b.GetType(); t != null && !exists; t = t.BaseType)
				foreach (var mi in t.GetMethods(Flags)) if (mi.Name == name) { exists = true; break; }
			if (exists) CallByName(b, name, arg);
			return exists;
		}

		internal static void OnAdded(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null) return;
			b.m_registered = true;
			s_behaviours.Add(b);
			if (c.m_gameObject.activeInHierarchy) Activate(b);
		}

		// The object became active in the hierarchy (or was added to an active one): Awake once, then OnEnable.
		static void Activate(MonoBehaviour b)
		{
			if (b.m_destroyed) return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake");
				if (b.m_destroyed || !b.m_gameObject.activeInHierarchy) return;
			}
			if (b.m_enabled && !b.m_enabledCalled)
			{
				b.m_enabledCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour b)
		{
			Scheduler.StopAll(b);
			if (b.m_enabledCalled)
			{
				b.m_enabledCalled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void OnEnabledChanged(MonoBehaviour b)
		{
			if (b.m_gameObject == null || !b.m_gameObject.activeInHierarchy || !b.m_registered) return;
			if (b.m_enabled) Activate(b);
			else if (b.m_enabledCalled) { b.m_enabledCalled = false; Call(b, "OnDisable"); }
		}

		// Runs a change of activeSelf or parent, then calls OnEnable/Awake or OnDisable where activeInHierarchy changed.
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			var before = new List<KeyValuePair<GameObject, bool>>();
			foreach (var go in root.SelfAndDescendants(true)) before.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
			change();
			foreach (var kv in before)
			{
				var go = kv.Key;
				bool now = go.activeInHierarchy;
				if (now == kv.Value || go.m_destroyed) continue;
				foreach (var c in go.m_components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b == null || !b.m_registered) continue;
					if (now) { if (go.activeInHierarchy) Activate(b); }
					else Deactivate(b);
				}
			}
		}

		internal static void OnDestroying(MonoBehaviour b, bool active)
		{
			if (b.m_destroyed) return;
			Scheduler.StopAll(b);
			Scheduler.CancelInvoke(b, null);
			if (b.m_enabledCalled) { b.m_enabledCalled = false; Call(b, "OnDisable"); }
			if (b.m_awoken) Call(b, "OnDestroy");
			b.m_destroyed = true;
			s_behaviours.Remove(b);
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.m_destroyed && b.m_enabled && b.m_awoken && b.m_gameObject.activeInHierarchy;
		}

		// Start for every enabled, active behaviour that has not started; repeats for ones those Starts add.
		internal static void RunStarts()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				bool any = false;
				foreach (var b in s_behaviours.ToArray())
				{
					if (b.m_started || !Runs(b)) continue;
					any = true;
					b.m_started = true;
					var r = Call(b, "Start") as IEnumerator;
					if (r != null && !b.m_destroyed) b.StartCoroutine(r);
				}
				if (!any) break;
			}
		}

		internal static void RunAll(string message)
		{
			foreach (var b in s_behaviours.ToArray())
				if (b.m_started && Runs(b) && Find(b.GetType(), message) != null) Call(b, message);
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (var b in s_behaviours.ToArray())
				if (!b.m_destroyed && b.m_awoken) CallByName(b, message, arg);
		}
	}
}
