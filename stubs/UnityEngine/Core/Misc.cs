// Stands in for Unity's engine core: small engine types the code names (ThreadPriority, primitives, colliders, Light, IMGUI button, Profiler, Assertions).
using System;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public partial class GameObject
	{
		// A plain object named after the primitive, with its collider (nothing is drawn).
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else if (type == PrimitiveType.Plane) go.AddComponent<MeshCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public partial class BoxCollider : Collider
	{
		// Unity's default box: size one, centred on the transform. A ray starting inside hits nothing.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction);
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < -0.5f || o[i] > 0.5f) return false;
					continue;
				}
				float t1 = (-0.5f - o[i]) / d[i], t2 = (0.5f - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tEnter) { tEnter = t1; axis = i; }
				if (t2 < tExit) tExit = t2;
			}
			if (axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance) return false;
			var n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			hitInfo.point = ray.GetPoint(tEnter);
			hitInfo.normal = transform.TransformDirection(n).normalized;
			hitInfo.distance = tEnter;
			hitInfo.collider = this;
			return true;
		}
	}
	public partial class SphereCollider : Collider { }
	public partial class MeshCollider : Collider { }

	public partial class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public partial class GUI
	{
		// No immediate-mode GUI is drawn, so no button is ever pressed.
		public static bool Button(Rect position, string text) { return false; }
	}
}

namespace UnityEngine.Profiling
{
	public static partial class Profiler
	{
		public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
		public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static long GetTotalAllocatedMemoryLong() { return Environment.WorkingSet; }
		public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().TotalCommittedBytes; }
	}
}

namespace UnityEngine.Assertions
{
	// The namespace the code imports; no member of it is called.
	public static partial class Assert { }
}
