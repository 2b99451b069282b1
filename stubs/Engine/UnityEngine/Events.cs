// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    // Listeners run in the order they were added; a listener added or removed during Invoke counts from the next Invoke.
    public class UnityEventList<D> : UnityEventBase where D : class
    {
        protected readonly List<D> listeners = new List<D>();

        public void AddListener(D call) => listeners.Add(call);
        /// <summary>
        /// Only the first matching listener is removed in this stub, while Unity's RemoveListener
        /// drops every runtime listener that matches the same target and method.
        /// </summary>
        public void RemoveListener(D call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        protected D[] Snapshot() => listeners.ToArray();
    }

    public class UnityEvent : UnityEventList<UnityAction>
    {
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    public class UnityEvent<T0> : UnityEventList<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventList<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventList<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Snapshot()) a(arg0, arg1, arg2); }
    }
}
