// Engine stand-in: GameObject with name, tag, layer, active state and components, the finders by
// name and tag, and messages sent by method name (SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal int m_Scene;
        Transform m_Transform;

        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws a UnityException for a
        /// tag not defined in the project's tag list; CompareTag and FindGameObjectsWithTag here
        /// likewise just compare strings, where Unity raises errors for undefined tags.
        /// </summary>
        public string tag { get; set; }
        /// <summary>
        /// Any integer is stored as the layer here, while Unity logs an error for a layer outside 0
        /// to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            tag = "Untagged";
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = SceneManager.s_ActiveScene;
            if (register) s_All.Add(this);
            else m_IsAsset = true;
        }

        // A prefab-like object that is not in any scene: no frames reach it, the finders skip it,
        // and Instantiate copies it into the active scene. Used for missing art loaded as a prefab.
        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name, false);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }

        internal void ReplaceTransform(Transform t)
        {
            int index = m_Components.IndexOf(m_Transform);
            m_Components[index] = t;
            m_Transform = t;
        }

        internal void SetSceneRecursive(int handle)
        {
            m_Scene = handle;
            foreach (Transform child in transform.m_Children) child.gameObject.SetSceneRecursive(handle);
        }

        // ---- Active state
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_IsAsset) return false;
                Transform p = transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object SetActive just returns in this stub, while Unity throws a
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed) return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            m_ActiveSelf = value;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i]) continue;
                if (now) tree[i].OnBecameActive(); else tree[i].OnBecameInactive();
            }
        }

        internal void CollectTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform c in transform.m_Children.ToArray()) c.gameObject.CollectTree(list);
        }

        internal void OnBecameActive()
        {
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !IsAlive(mb)) continue;
                if (!activeInHierarchy) return;
                mb.RunAwake();
                if (mb.enabled) mb.RunOnEnable();
            }
        }

        internal void OnBecameInactive()
        {
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !IsAlive(mb)) continue;
                mb.StopAllCoroutines();
                mb.RunOnDisable();
            }
        }

        // Called on the root of a fresh copy: every active object of the copy wakes.
        internal void ActivateCopies()
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject g in tree) if (g.activeInHierarchy) g.OnBecameActive();
        }

        // ---- Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            if (c is MonoBehaviour) Serialization.FillDefaults(c);
            if (c is Transform)
            {
                Transform old = m_Transform;
                Transform t = (Transform)c;
                t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
                Transform parent = old.m_Parent;
                t.m_Children = old.m_Children;
                foreach (Transform child in t.m_Children) child.m_Parent = t;
                ReplaceTransform(t);
                if (parent != null) { int i = parent.m_Children.IndexOf(old); parent.m_Children[i] = t; t.m_Parent = parent; }
                return t;
            }
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
            {
                mb.RunAwake();
                if (mb.enabled && IsAlive(mb)) mb.RunOnEnable();
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && IsAlive(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type)
        {
            return m_Components.Where(c => type.IsInstanceOfType(c) && IsAlive(c)).ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !(m_IsAsset ? m_ActiveSelf : activeInHierarchy)) return;
            found.AddRange(GetComponents(type));
            foreach (Transform c in transform.m_Children) c.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// No active-state check is made here, so components on inactive objects are returned too;
        /// Unity's GetComponentInParent without includeInactive returns only components on active
        /// GameObjects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        // ---- Finders
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in s_All.ToArray())
                {
                    if (!IsAlive(root) || root.transform.m_Parent != null || root.name != parts[0]) continue;
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return s_All.FirstOrDefault(g => IsAlive(g) && g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_All.Where(g => IsAlive(g) && g.tag == tag && g.activeInHierarchy).ToArray();
        }

        // ---- Messages by method name
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !IsAlive(mb)) continue;
                MethodInfo m = Messages.Find(mb.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                Messages.Call(mb, m, args);
            }
            return any;
        }
    }

    // Finds and calls the methods that the engine calls by name (life cycle, messages, Invoke),
    // public or private, declared on the class or a base class.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_NoArg = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo FindNoArg(Type type, string name)
        {
            MethodInfo m;
            if (s_NoArg.TryGetValue((type, name), out m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) break;
            }
            s_NoArg[(type, name)] = m;
            return m;
        }

        public static MethodInfo Find(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
                MethodInfo best = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                               ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                               ?? ms.FirstOrDefault();
                if (best != null) return best;
            }
            return null;
        }

        // Exceptions thrown by a called method are logged and the frame goes on, as in the engine.
        public static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
    }
}
