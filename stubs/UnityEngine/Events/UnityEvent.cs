// Stands in for UnityEngine.Events (UnityEvent, UnityEvent<T0[,T1]>, UnityAction<T0[,T1]>): listeners run in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Calls = new List<Delegate>();

        // Listeners set in the inspector; none exist without Unity's editor.
        public int GetPersistentEventCount() { return 0; }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        protected void AddCall(Delegate call) { m_Calls.Add(call); }

        protected void RemoveCall(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }

        // A copy, so that a listener may add or remove listeners while the event runs.
        protected List<Delegate> Calls() { return new List<Delegate>(m_Calls); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (var c in Calls()) ((UnityAction)c)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (var c in Calls()) ((UnityAction<T0>)c)(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Calls()) ((UnityAction<T0, T1>)c)(arg0, arg1); }
    }
}
