// Stands in for Unity's engine core: the player loop (Start, Update, coroutines, LateUpdate, end of frame, destroys) driven by the host or a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class FrameLoop
	{
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> s_timedDestroys = new List<KeyValuePair<Object, double>>();

		// A hook other parts of the stand-in run each frame before Update (tweens, web requests...).
		public static event Action BeforeUpdate;

		public static void Step(float dt = 1f / 60f)
		{
			ProcessDestroys();
			Time.Advance(dt);
			Lifecycle.RunStarts();
			if (BeforeUpdate != null) BeforeUpdate();
			Lifecycle.RunAll("Update");
			Scheduler.RunInvokes();
			Scheduler.RunCoroutines(false);
			Lifecycle.RunStarts();
			Lifecycle.RunAll("LateUpdate");
			Scheduler.RunCoroutines(true);
			for (int i = s_timedDestroys.Count - 1; i >= 0; i--)
				if (s_timedDestroys[i].Value <= Time.timeAsDouble)
				{
					var o = s_timedDestroys[i].Key;
					s_timedDestroys.RemoveAt(i);
					Object.Destroy(o);
				}
			ProcessDestroys();
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Step();
			}
			return done();
		}

		// Destroys every object and resets Time (for tests).
		public static void Reset()
		{
			foreach (var go in GameObject.s_all.ToArray())
				if (go.m_transform != null && go.m_transform.m_parent == null) go.DestroyNow();
			GameObject.s_all.Clear();
			Transform.s_roots.Clear();
			Lifecycle.s_behaviours.Clear();
			ScriptableObject.s_live.Clear();
			Scheduler.Clear();
			s_destroyQueue.Clear();
			s_timedDestroys.Clear();
			Time.ResetAll();
			Application.ResetQuit();
			Input.ResetAll();
			UnityEngine.SceneManagement.SceneManager.ResetAll();
		}

		// Calls OnApplicationQuit on every behaviour (Application.Quit and the host's exit).
		public static void Quit()
		{
			Lifecycle.Broadcast("OnApplicationQuit", null);
		}

		internal static void QueueDestroy(Object o) { s_destroyQueue.Add(o); }

		internal static void ScheduleDestroy(Object o, double at) { s_timedDestroys.Add(new KeyValuePair<Object, double>(o, at)); }

		static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				var batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (var o in batch) o.DestroyNow();
			}
		}
	}
}
