// Stands in for Unity's engine core: UnityEngine.GameObject (components, activation, lookup, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		// Every live GameObject, in creation order (the scene and the assets the stand-ins build).
		internal static readonly List<GameObject> s_all = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		// An asset (a prefab template): never active, never found, cloned active by Instantiate.
		internal bool m_isAsset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			s_all.Add(this);
			AttachComponent(new Transform());
			if (components != null) foreach (var t in components) AddComponent(t);
		}

		// Makes a prefab-like asset: its components get no lifecycle and it is not found in the scene.
		internal static GameObject CreateAsset(string name)
		{
			var go = new GameObject(name);
			go.m_isAsset = true;
			return go;
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		/// <summary>
		/// This is a plain string comparison, so a tag that was never defined just gives false,
		/// unlike Unity, which logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf || m_isAsset) return false;
				var p = m_transform != null ? m_transform.m_parent : null;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			Lifecycle.ChangeHierarchy(this, () => m_activeSelf = value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			// Adding to a destroyed object returns null here, unlike Unity, which throws a
			// MissingReferenceException.
			if (m_destroyed) return null;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && rt != componentType && GetComponent(rt) == null) AddComponent(rt);
			if (typeof(Transform).IsAssignableFrom(componentType) && m_transform != null)
			{
				if (componentType.IsInstanceOfType(m_transform)) return m_transform;
				var nt = (Transform)Serializer.Create(componentType);
				ReplaceTransform(nt);
				return nt;
			}
			var c = (Component)Serializer.Create(componentType);
			AttachComponent(c);
			Lifecycle.OnAdded(c);
			return c;
		}

		internal void AttachComponent(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is Transform && m_transform == null) m_transform = (Transform)c;
		}

		// A Transform subclass (RectTransform) takes the plain Transform's place, keeping parent and children.
		void ReplaceTransform(Transform nt)
		{
			var old = m_transform;
			nt.m_gameObject = this;
			nt.CopyFrom(old);
			m_components[m_components.IndexOf(old)] = nt;
			m_transform = nt;
			old.m_destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_components)
				if (!c.m_destroyed && c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (var c in m_components)
				if (!c.m_destroyed && c is T) results.Add((T)(object)c);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (var go in SelfAndDescendants(includeInactive))
			{
				var c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (var go in SelfAndDescendants(includeInactive))
				foreach (var c in go.m_components)
					if (!c.m_destroyed && c is T) results.Add((T)(object)c);
		}

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

		public T GetComponentInParent<T>(bool includeInactive)
		{
			foreach (var go in SelfAndAncestors(includeInactive))
			{
				var c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (var go in SelfAndAncestors(includeInactive)) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}

		// Depth-first, self first; inactive objects (and their subtrees) are skipped unless asked for.
		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in m_transform.m_children.ToArray())
				foreach (var go in child.gameObject.SelfAndDescendants(includeInactive))
					yield return go;
		}

		IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
		{
			for (var t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			var parts = name.TrimStart('/').Split('/');
			foreach (var go in s_all.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				var t = go.m_transform;
				int i = parts.Length - 1;
				while (i > 0 && t.m_parent != null && t.m_parent.name == parts[i - 1]) { t = t.m_parent; i--; }
				if (i == 0 && (!rooted || t.m_parent == null)) return go;
			}
			return null;
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed)
					received |= Lifecycle.CallMessage((MonoBehaviour)c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (var child in m_transform.m_children.ToArray()) child.gameObject.DestroyNow();
			bool wasActive = activeInHierarchy;
			foreach (var c in m_components.ToArray())
				if (c is MonoBehaviour) Lifecycle.OnDestroying((MonoBehaviour)c, wasActive);
			m_transform.DetachFromParent();
			foreach (var c in m_components) c.m_destroyed = true;
			m_destroyed = true;
			s_all.Remove(this);
		}
	}
}
