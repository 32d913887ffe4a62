// Engine stand-in: the object model's root (Object): naming, the engine's null test for destroyed
// objects, Instantiate as a copy, Destroy at the end of the frame, DontDestroyOnLoad and the finders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only DontSave is declared here, with Unity's value, and hideFlags is only stored; Unity
    /// defines further flags such as HideInHierarchy and acts on them.
    /// </summary>
    public enum HideFlags { DontSave = 52 }

    public class Object
    {
        static int s_NextId;
        int m_InstanceId = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceId; }

        internal static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null, bNull = (object)b == null;
            if (aNull && bNull) return true;
            if (bNull) return a.m_Destroyed;
            if (aNull) return b.m_Destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public override bool Equals(object other)
        {
            if (other == null) return m_Destroyed;
            return ReferenceEquals(this, other);
        }
        public override int GetHashCode() { return m_InstanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object CloneRaw()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = ++s_NextId;
            return copy;
        }

        // ---- Instantiate: a copy of a GameObject hierarchy (or of a component's object), or of an asset.
        public static Object Instantiate(Object original) { return Copy(original, null, false, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copy(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copy(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Copy(original, parent, true, position, rotation); }

        static Object Copy(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null) source = sourceComponent.gameObject;
            if (source == null)
            {
                // A non-GameObject asset gets a shallow memberwise clone here, so the copy shares
                // arrays, lists and nested objects with the original; Unity copies the object's
                // serialized data into new instances.
                Object asset = original.CloneRaw();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject clone = GameObjectCopier.Copy(source, parent, worldStays, position, rotation);
            if (sourceComponent != null)
            {
                int index = source.m_Components.IndexOf(sourceComponent);
                return clone.m_Components[index];
            }
            return clone;
        }

        // ---- Destroy
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            FrameLoop.QueueDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored and any alive object is destroyed at once, while Unity
        /// refuses with an error to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { FrameLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            go.transform.root.gameObject.SetSceneRecursive(SceneManager.DontDestroyOnLoadScene);
        }

        // ---- Finders: objects on active GameObjects only, as the engine does.
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!IsAlive(go) || !go.activeInHierarchy) continue;
                // Only GameObjects and their components are searched, and for a type GameObject is
                // assignable to, such as Object, components are skipped; Unity also returns other
                // loaded objects and, for Object, components too.
                if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c) && IsAlive(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    // Copies a GameObject hierarchy: new objects, each component copied field by field, and the
    // references that pointed inside the source hierarchy pointed at the copies.
    static class GameObjectCopier
    {
        public static GameObject Copy(GameObject source, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, worldStays && !position.HasValue);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            foreach (Object copy in map.Values)
                if (copy is Component) Remap((Component)copy, map);
            clone.ActivateCopies();
            return clone;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            map[source] = go;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            Transform st = source.transform;
            foreach (Component c in source.m_Components)
            {
                if (!Object.IsAlive(c)) continue;
                Component copy;
                if (c is Transform)
                {
                    Transform ct = (Transform)c.CloneRaw();
                    ct.m_Parent = null; ct.m_Children = new List<Transform>();
                    go.ReplaceTransform(ct);
                    copy = ct;
                }
                else
                {
                    // Every field is copied by a memberwise clone, private and non-serialized ones
                    // included, while Unity's Instantiate copies only serialized fields and leaves
                    // the rest at their initial values.
                    copy = (Component)c.CloneRaw();
                    go.m_Components.Add(copy);
                }
                copy.m_GameObject = go;
                if (copy is MonoBehaviour) ((MonoBehaviour)copy).ResetLifeCycle();
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children.ToArray())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static void Remap(Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Transform) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    if (v is Object || v is Array || v is System.Collections.IList || Nested(v)) f.SetValue(copy, CopyValue(v, map, 0));
                }
            }
        }

        // A field's value in the copy: references into the source hierarchy point at the copies;
        // arrays, lists and nested serializable classes or structs are copied, as the engine's
        // serialization copies them.
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            Object o = v as Object;
            if (o != null) return MapOne(o, map);
            // Listeners added with AddListener are carried into the copy and rebound here, while
            // Unity carries only persistent, serialized listeners into an instantiated object.
            if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).CopyFor(t2 => t2 is Object ? MapOne((Object)t2, map) : t2);
            if (v == null || depth > 8) return v;
            if (v is Array)
            {
                Array arr = (Array)((Array)v).Clone();
                if (arr.Rank == 1 && !arr.GetType().GetElementType().IsPrimitive)
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (v is System.Collections.IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (System.Collections.IList)v) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (!Nested(v)) return v;
            object copy = s_MemberwiseClone.Invoke(v, null);
            for (Type t = v.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(copy), map, depth + 1));
            return copy;
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static bool Nested(object v)
        {
            if (v == null) return false;
            Type t = v.GetType();
            return t.IsSerializable && !t.IsPrimitive && !t.IsEnum && !(v is Delegate) && !(v is Object)
                && t.Assembly != typeof(object).Assembly && !(t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static Object MapOne(Object o, Dictionary<Object, Object> map)
        {
            Object mapped;
            return map.TryGetValue(o, out mapped) ? mapped : o;
        }
    }
}
