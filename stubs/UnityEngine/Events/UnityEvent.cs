// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0> and UnityEvent<T0, T1>)
// (not the real engine): runtime listeners that are added, removed and invoked in order. No listeners are
// persisted from an inspector here, so GetPersistentEventCount() is 0. As in Unity, a copy made by Instantiate
// does not carry the runtime listeners of the original.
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
        // The runtime listeners. The holder remembers its event, so that a field-by-field copy of the event
        // (Instantiate) starts with no listeners instead of sharing the original's.
        sealed class Calls
        {
            public UnityEventBase Owner;
            public readonly List<Delegate> List = new List<Delegate>();
        }
        [NonSerialized] Calls m_Calls;

        List<Delegate> Listeners
        {
            get
            {
                if (m_Calls == null || !ReferenceEquals(m_Calls.Owner, this)) m_Calls = new Calls { Owner = this };
                return m_Calls.List;
            }
        }

        protected void AddCall(Delegate call) { if (call != null) Listeners.Add(call); }
        protected void RemoveCall(Delegate call)
        {
            var list = Listeners;
            for (int i = list.Count - 1; i >= 0; i--)
                if (list[i].Equals(call)) list.RemoveAt(i);
        }
        /// <summary>A snapshot, so listeners may add or remove listeners while the event runs.</summary>
        protected Delegate[] GetCalls() { return Listeners.ToArray(); }

        public int GetPersistentEventCount() { return 0; }
        public void RemoveAllListeners() { Listeners.Clear(); }
        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke()
        {
            foreach (var d in GetCalls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (var d in GetCalls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var d in GetCalls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
