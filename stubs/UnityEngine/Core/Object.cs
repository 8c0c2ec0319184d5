// Stands in for Unity's engine core: UnityEngine.Object (ids, the destroyed == null rule, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_nextId;
		int m_instanceId;
		internal bool m_destroyed;
		internal bool m_destroyQueued;
		string m_name;

		public virtual string name
		{
			get { return m_name ?? ""; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			if (m_instanceId == 0) m_instanceId = --s_nextId;
			return m_instanceId;
		}

		public override int GetHashCode() { return GetInstanceID(); }

		public override bool Equals(object other)
		{
			var o = other as Object;
			if (o == null && other != null) return false;
			return CompareBaseObjects(this, o);
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal bool IsAlive { get { return !m_destroyed; } }

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null), bNull = ReferenceEquals(b, null);
			if (aNull && bNull) return true;
			if (aNull) return !b.IsAlive;
			if (bNull) return !a.IsAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0f) { FrameLoop.ScheduleDestroy(obj, Time.time + t); return; }
			if (obj.m_destroyQueued) return;
			obj.m_destroyQueued = true;
			FrameLoop.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, which has no assets to protect; Unity
		/// refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj == null) return;
			obj.DestroyNow();
		}

		// Runs the object's destruction now (OnDisable/OnDestroy, detaching); subclasses extend it.
		internal virtual void DestroyNow() { m_destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Instantiate(original, parent, true, new InstantiatePose(position, rotation));
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, null);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in FindObjectsOfTypeCore(type, true)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in FindObjectsOfTypeCore(typeof(T), false)) list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(FindObjectsOfTypeCore(type, false)).ToArray();
		}

		static IEnumerable<Object> FindObjectsOfTypeCore(Type type, bool first)
		{
			foreach (var go in GameObject.s_all.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (var c in go.m_components.ToArray())
				{
					if (c.m_destroyed || !type.IsInstanceOfType(c)) continue;
					yield return c;
				}
			}
			foreach (var so in ScriptableObject.s_live.ToArray())
				if (!so.m_destroyed && type.IsInstanceOfType(so)) yield return so;
		}
	}

	internal struct InstantiatePose
	{
		public Vector3 position;
		public Quaternion rotation;
		public InstantiatePose(Vector3 p, Quaternion r) { position = p; rotation = r; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum Space { World, Self }
}
