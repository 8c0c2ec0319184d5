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

	public partial class BoxCollider : Collider { }
	public partial class SphereCollider : Collider { }
	public partial class MeshCollider : Collider { }

	public partial class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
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
