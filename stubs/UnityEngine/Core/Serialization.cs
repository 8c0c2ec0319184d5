// Stands in for Unity's engine core: what the serializer leaves in a new object's fields, and Instantiate's copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		// Creates an engine object by its parameterless constructor and fills its serialized fields.
		internal static object Create(Type type)
		{
			var o = Activator.CreateInstance(type, true);
			InitFields(o, new HashSet<Type>());
			return o;
		}

		// Fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized].
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (s_fields.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Flags))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					list.Add(f);
				}
			return s_fields[type] = list.ToArray();
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool IsSerializableStruct(Type t)
		{
			return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static void InitFields(object o, HashSet<Type> path)
		{
			var type = o.GetType();
			if (!path.Add(type)) return;
			foreach (var f in SerializedFields(type))
			{
				var ft = f.FieldType;
				if (IsSerializableStruct(ft))
				{
					var boxed = f.GetValue(o);
					InitFields(boxed, path);
					f.SetValue(o, boxed);
					continue;
				}
				if (f.GetValue(o) != null) continue;
				if (ft == typeof(string)) f.SetValue(o, "");
				else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
				else if (IsList(ft)) f.SetValue(o, Activator.CreateInstance(ft));
				else if (IsSerializableClass(ft) && !path.Contains(ft))
				{
					var v = Activator.CreateInstance(ft, true);
					InitFields(v, path);
					f.SetValue(o, v);
				}
			}
			path.Remove(type);
		}
	}

	// Instantiate: copies a GameObject hierarchy with its components, re-pointing references inside it to the copies.
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, InstantiatePose? pose)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject;
			var comp = original as Component;
			if (go == null && comp == null) return CloneAsset(original);
			var srcRoot = go ?? comp.gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(srcRoot, map);
			copy.name = srcRoot.name + "(Clone)";
			var t = copy.transform;
			var st = srcRoot.transform;
			if (parent != null)
			{
				t.DetachFromParent();
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			if (pose.HasValue)
			{
				t.position = pose.Value.position;
				t.rotation = pose.Value.rotation;
			}
			else if (worldSpace && parent != null)
			{
				t.position = st.position;
				t.rotation = st.rotation;
			}
			foreach (var kv in map) CopyFields(kv.Key, kv.Value, map);
			foreach (var g in copy.SelfAndDescendants(true))
				foreach (var c in g.m_components.ToArray())
					if (!c.m_destroyed) Lifecycle.OnAdded(c);
			return comp == null ? copy : map[comp];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name);
			map[src] = dst;
			dst.m_activeSelf = src.m_activeSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			var st = src.transform;
			if (st.GetType() != typeof(Transform))
			{
				var nt = (Transform)Activator.CreateInstance(st.GetType(), true);
				nt.m_gameObject = dst;
				nt.CopyFrom(dst.transform);
				dst.m_components[0] = nt;
				dst.m_transform = nt;
			}
			var dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (var c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				var b = c as Behaviour;
				if (b != null) ((Behaviour)nc).m_enabled = b.m_enabled;
				dst.AttachComponent(nc);
				map[c] = nc;
			}
			foreach (var child in st.m_children)
			{
				var cc = CopyTree(child.gameObject, map);
				cc.transform.DetachFromParent();
				cc.transform.m_parent = dt;
				dt.m_children.Add(cc.transform);
			}
			return dst;
		}

		static Object CloneAsset(Object original)
		{
			var type = original.GetType();
			var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
			CopyFields(original, copy, new Dictionary<Object, Object> { { original, copy } });
			copy.name = original.name + "(Clone)";
			var so = copy as ScriptableObject;
			if (so != null) ScriptableObject.s_live.Add(so);
			return copy;
		}

		// Fields copied: the serialized ones, and every field the stand-ins' own engine types declare
		// (their state sits in plain fields), except the core's bookkeeping.
		static bool Copied(FieldInfo f)
		{
			var dt = f.DeclaringType;
			if (dt == typeof(Object) || dt == typeof(Component) || dt == typeof(Behaviour) || dt == typeof(MonoBehaviour)
				|| dt == typeof(Transform) || dt == typeof(GameObject) || dt == typeof(ScriptableObject)) return false;
			if (f.IsLiteral || f.IsStatic) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (dt.Assembly == typeof(Object).Assembly) return true;
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Flags))
					if (Copied(f))
					{
						var v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
						if (v != Skip) f.SetValue(dst, v);
					}
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			var o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			if (depth >= MaxDepth) return Skip;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Element(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				var et = t.GetGenericArguments()[0];
				if (typeof(Delegate).IsAssignableFrom(et)) return nl;
				foreach (var e in (IList)v) nl.Add(Element(e, et, map, depth + 1));
				return nl;
			}
			if (t.IsValueType)
			{
				if (t.Assembly == typeof(Object).Assembly || t.Assembly == typeof(object).Assembly) return v;
				var boxed = Activator.CreateInstance(t);
				CopyFields(v, boxed, map, depth + 1);
				return boxed;
			}
			if (Serializer.IsSerializableClass(t) || (t.Assembly == typeof(Object).Assembly && t.GetConstructor(Type.EmptyTypes) != null))
			{
				var copy = Activator.CreateInstance(t, true);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return Skip;
		}

		// Unity's serializer stops at this nesting depth (it also keeps object graphs from looping).
		const int MaxDepth = 10;

		static object Element(object e, Type t, Dictionary<Object, Object> map, int depth)
		{
			var v = CopyValue(e, t, map, depth);
			return v == Skip ? e : v;
		}

		// A value the serializer would not copy: the copy keeps what its constructor set.
		static readonly object Skip = new object();
	}
}
