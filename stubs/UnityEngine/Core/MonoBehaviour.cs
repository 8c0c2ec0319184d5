// Stands in for Unity's engine core: UnityEngine.MonoBehaviour (Invoke and coroutines; the lifecycle is in Lifecycle.cs).
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by Lifecycle.
		internal bool m_awoken, m_started, m_enabledCalled, m_registered;

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Scheduler.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Scheduler.IsInvoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Lifecycle.CallByName(this, methodName, value) as IEnumerator;
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, c => c.m_root == routine); }
		public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.m_methodName == methodName); }
		public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }
	}
}
