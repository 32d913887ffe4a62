// Engine stand-in: UnityEngine.Events (UnityAction and UnityEvent with their listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        // The copy an instantiated object gets: its own listener list, where a listener on an
        // object inside the copied tree calls that object's copy (as the engine remaps persistent calls).
        internal UnityEventBase CopyFor(Func<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.CopyListeners(this, map);
            return copy;
        }
        internal virtual void CopyListeners(UnityEventBase from, Func<object, object> map) { }
        internal static T Rebind<T>(T call, Func<object, object> map) where T : Delegate
        {
            object target = call.Target == null ? null : map(call.Target);
            return ReferenceEquals(target, call.Target) ? call : (T)Delegate.CreateDelegate(typeof(T), target, call.Method);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        internal override void CopyListeners(UnityEventBase from, Func<object, object> map) { foreach (UnityAction a in ((UnityEvent)from).m_Listeners) m_Listeners.Add(Rebind(a, map)); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        internal override void CopyListeners(UnityEventBase from, Func<object, object> map) { foreach (UnityAction<T0> a in ((UnityEvent<T0>)from).m_Listeners) m_Listeners.Add(Rebind(a, map)); }
        public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0); }
    }

    /// <summary>
    /// This three-argument event has no AddListener, RemoveListener or Invoke in this stub, unlike
    /// Unity's, which has all three; here it can only copy its listener list.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1, T2>> m_Listeners = new List<UnityAction<T0, T1, T2>>();
        internal override void CopyListeners(UnityEventBase from, Func<object, object> map) { foreach (UnityAction<T0, T1, T2> a in ((UnityEvent<T0, T1, T2>)from).m_Listeners) m_Listeners.Add(Rebind(a, map)); }
    }
}
