// Stands in for Unity's engine core: UnityEngine.ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> s_live = new List<ScriptableObject>();

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Serializer.Create(type);
			s_live.Add(so);
			var awake = type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (awake != null) awake.Invoke(so, null);
			var onEnable = type.GetMethod("OnEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (onEnable != null) onEnable.Invoke(so, null);
			return so;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			// Only OnDestroy runs here, while Unity calls OnDisable on a ScriptableObject before
			// OnDestroy.
			var onDestroy = GetType().GetMethod("OnDestroy", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (onDestroy != null) onDestroy.Invoke(this, null);
			m_destroyed = true;
			s_live.Remove(this);
		}
	}
}
