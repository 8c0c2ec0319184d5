// Stands in for Unity's engine core: Ray, RaycastHit, LayerMask and Physics (no colliders: a ray hits nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin, m_Direction;
		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		/// <summary>
		/// The collider's transform here; Unity gives an attached Rigidbody's transform first.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Collider collider { get; set; }
	}

	[Serializable]
	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>
		/// Knows only these built-in names; a project-defined layer gives -1 here, unlike Unity.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_names.Length; i++) if (s_names[i] == layerName && layerName.Length > 0) return i;
			return -1;
		}
	}

	public static partial class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
		}
	}
}
