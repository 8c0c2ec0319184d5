// Stands in for Unity's engine core: UnityEngine.MonoBehaviour (Invoke and coroutines; the lifecycle is in Lifecycle.cs).
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by Lifecycle.
		internal bool m_awoken, m_started, m_enabledCalled, m_registered;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time, -1f); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Lifecycle.CallByName(this, methodName, value) as IEnumerator;
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.m_methodName == methodName); }
		public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }
	}
}
