// Stand-in for UnityEngine.Events (UnityEvent and UnityAction: runtime listeners called in order).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added at run time belong to this event object only: Instantiate's copy starts without them, as in Unity.
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        List<Delegate> Calls { get { return listeners.GetValue(this, _ => new List<Delegate>()); } }

        protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        protected void RemoveCall(Delegate call) { if (call != null) Calls.RemoveAll(d => d.Equals(call)); }
        protected Delegate[] Snapshot() { return Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
