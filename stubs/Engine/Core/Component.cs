// Engine stand-in: Component, Behaviour and MonoBehaviour with the life cycle (Awake, OnEnable,
// Start, OnDisable, OnDestroy), coroutines, Invoke and messages; ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
        public override string name { get { return m_GameObject == null ? base.name : m_GameObject.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || m_GameObject == null || !m_GameObject.activeInHierarchy || !mb.m_Awoken) return;
                if (value) mb.RunOnEnable(); else mb.RunOnDisable();
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Live, m_Started;
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal List<FrameLoop.PendingInvoke> m_Invokes = new List<FrameLoop.PendingInvoke>();

        internal void ResetLifeCycle()
        {
            m_Awoken = m_Live = m_Started = false;
            m_Coroutines = new List<Coroutine>();
            m_Invokes = new List<FrameLoop.PendingInvoke>();
        }

        internal void RunAwake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            FrameLoop.Register(this);
            CallNoArg("Awake");
        }
        internal void RunOnEnable()
        {
            if (m_Live || !IsAlive(this)) return;
            m_Live = true;
            CallNoArg("OnEnable");
        }
        internal void RunOnDisable()
        {
            if (!m_Live) return;
            m_Live = false;
            CallNoArg("OnDisable");
        }
        internal void RunStart()
        {
            m_Started = true;
            object r = CallNoArg("Start");
            if (r is IEnumerator) StartCoroutine((IEnumerator)r);
        }
        internal object CallNoArg(string method)
        {
            MethodInfo m = Messages.FindNoArg(GetType(), method);
            return m == null ? null : Messages.Call(this, m, null);
        }

        public static void print(object message) { Debug.Log(message); }

        // ---- Coroutines: started at once up to their first yield, then resumed by the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.MoveNext();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine);
        }
        /// <summary>
        /// Only the IEnumerator overload of StopCoroutine is here, unlike Unity, which also stops a
        /// coroutine given its Coroutine handle or the method name it was started with.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.ToArray()) if (co.m_Routine == routine) co.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop();
            m_Coroutines.Clear();
        }

        // ---- Invoke by method name after a delay (scaled time), once or repeating.
        public void Invoke(string methodName, float time) { m_Invokes.Add(new FrameLoop.PendingInvoke(methodName, Time.time + time, -1f)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { m_Invokes.Add(new FrameLoop.PendingInvoke(methodName, Time.time + time, repeatRate)); }
        /// <summary>
        /// Only the by-name CancelInvoke is here, unlike Unity, which also has a CancelInvoke()
        /// with no argument that drops every pending Invoke on the behaviour, and IsInvoking
        /// checks.
        /// </summary>
        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.Method == methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            // A class without a parameterless constructor is made without running one, as the
            // engine makes it.
            ScriptableObject so = (ScriptableObject)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            so.name = "";
            Serialization.FillDefaults(so);
            MethodInfo awake = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (awake != null) Messages.Call(so, awake, null);
            MethodInfo onEnable = type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (onEnable != null) Messages.Call(so, onEnable, null);
            return so;
        }
    }
}
