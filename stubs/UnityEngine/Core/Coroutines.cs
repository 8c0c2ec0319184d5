// Stands in for Unity's engine core: coroutines, yield instructions, Invoke timers (run by FrameLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;          // what the top routine yielded
		internal int m_readyFrame;       // resume no earlier than this frame
		internal double m_resumeTime;    // for WaitForSeconds
		internal bool m_done;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < m_until;
				if (!wait) m_until = -1f;
				return wait;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	// Runs coroutines and Invoke timers for FrameLoop.
	internal static class Scheduler
	{
		internal static readonly List<Coroutine> s_running = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static bool s_inEndOfFrame;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float repeat;
		}

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
			co.m_stack.Push(routine);
			s_running.Add(co);
			Advance(co);
			return co;
		}

		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var co in s_running.ToArray())
				if (co.m_owner == (object)owner && !co.m_done && match(co)) Finish(co);
		}

		public static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			co.m_stack.Clear();
			s_running.Remove(co);
		}

		// Runs the coroutine until it yields something to wait on, or ends.
		static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				if (co.m_stack.Count == 0) { Finish(co); return; }
				var top = co.m_stack.Peek();
				bool more;
				var outer = Lifecycle.running;
				Lifecycle.running = co.m_owner;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, co.m_owner); Finish(co); return; }
				finally { Lifecycle.running = outer; }
				if (co.m_done) return;
				if (!more) { co.m_stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator) { co.m_stack.Push((IEnumerator)cur); continue; }
				var inner = cur as Coroutine;
				if (inner != null && inner.m_done) continue;
				co.m_wait = cur;
				co.m_readyFrame = Time.frameCount + (s_inEndOfFrame || !(cur is WaitForEndOfFrame) ? 1 : 0);
				var wfs = cur as WaitForSeconds;
				if (wfs != null) co.m_resumeTime = Time.timeAsDouble + wfs.m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (Time.frameCount < co.m_readyFrame) return false;
			object w = co.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.timeAsDouble >= co.m_resumeTime;
			var inner = w as Coroutine;
			if (inner != null) return inner.m_done;
			if (w != null)
			{
				// AsyncOperation and the like: any object with a public bool isDone
				var p = w.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
				// Any yielded object with a public bool isDone property or field is waited on
				// until it reads true, unlike Unity, which waits this way only on AsyncOperation
				// and resumes on the next frame for other objects.
				if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(w, null);
				var f = w.GetType().GetField("isDone", BindingFlags.Public | BindingFlags.Instance);
				if (f != null && f.FieldType == typeof(bool)) return (bool)f.GetValue(w);
			}
			return true;
		}

		// One pass over the running coroutines (after Update, or at the end of the frame).
		public static void RunCoroutines(bool endOfFrame)
		{
			s_inEndOfFrame = endOfFrame;
			try
			{
				foreach (var co in s_running.ToArray())
				{
					if (co.m_done) continue;
					var owner = co.m_owner;
					if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy) { Finish(co); continue; }
					if (Ready(co, endOfFrame)) Advance(co);
				}
			}
			finally { s_inEndOfFrame = false; }
		}

		public static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.timeAsDouble + time, repeat = repeat });
		}

		public static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		public static void RunInvokes()
		{
			foreach (var e in s_invokes.ToArray())
			{
				if (e.owner.m_destroyed) { s_invokes.Remove(e); continue; }
				if (Time.timeAsDouble < e.time || !s_invokes.Contains(e)) continue;
				if (e.repeat > 0f) e.time += e.repeat; else s_invokes.Remove(e);
				if (e.owner.m_gameObject.activeInHierarchy) Lifecycle.CallByName(e.owner, e.method, null);
			}
		}

		public static void Clear()
		{
			s_running.Clear();
			s_invokes.Clear();
		}
	}
}
