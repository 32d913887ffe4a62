// Engine stand-in: the engine's serializer never leaves a serialized field null. A component or
// asset made at run time gets empty strings, arrays and lists, and new instances of serializable
// classes and of the engine's own value classes (such as AnimationCurve) in its serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Serialization
    {
        const int MaxDepth = 7;

        internal static void FillDefaults(object target) { Fill(target, 0); }

        static void Fill(object target, int depth)
        {
            if (depth > MaxDepth) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object v = f.GetValue(target);
                    if (v == null)
                    {
                        v = Default(f.FieldType, depth);
                        if (v != null) f.SetValue(target, v);
                    }
                    else if (f.FieldType.IsValueType && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType.IsDefined(typeof(SerializableAttribute), false))
                    {
                        Fill(v, depth + 1);
                        f.SetValue(target, v);
                    }
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object Default(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return null;
            if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            bool serializable = type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly;
            if (!serializable || type.IsGenericTypeDefinition || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            object o = Activator.CreateInstance(type, true);
            Fill(o, depth + 1);
            return o;
        }
    }
}
