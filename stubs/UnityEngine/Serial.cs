// Stand-in for Unity's serialiser as the engine uses it: field defaults on component creation, field copies on Instantiate,
// and the empty values JsonUtility writes for null fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serial
    {
        /// <summary>
        /// Unity's serialiser nests plain classes up to 10 levels deep. This stub stops at 7, so
        /// deeper fields stay null after Init and come back null from Copy.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        {
                            continue;
                        }
                        if (IsSerializable(f.FieldType, true))
                        {
                            list.Add(f);
                        }
                    }
                }
                FieldInfo[] arr = list.ToArray();
                fieldCache[type] = arr;
                return arr;
            }
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            }
            if (t.IsPointer || t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
            {
                return false;
            }
            if (t.IsValueType)
            {
                return (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) || t.IsSerializable;
            }
            return t.IsSerializable;
        }

        static bool IsPlainClass(Type t)
        {
            return !t.IsValueType && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        // Null serialised fields become empty strings, lists, arrays and new [Serializable] instances.
        internal static void Init(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) == null)
                {
                    object v = Default(f.FieldType, depth);
                    if (v != null)
                    {
                        f.SetValue(obj, v);
                    }
                }
            }
        }

        internal static object Default(Type t, int depth)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(t);
            }
            if (IsPlainClass(t) && depth < MaxDepth)
            {
                object inst = Create(t);
                Init(inst, depth + 1);
                return inst;
            }
            return null;
        }

        // Copies serialised fields from src to dst, references to objects in map pointing at their clones.
        internal static void Copy(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(dst.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
            }
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return Default(t, depth);
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object c) ? c : o;
            }
            if (t.IsValueType || t == typeof(string))
            {
                return v;
            }
            if (t.IsArray)
            {
                Array a = (Array)v;
                Type et = t.GetElementType();
                Array r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    r.Add(CopyValue(e, et, map, depth));
                }
                return r;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            object inst = Create(t);
            Copy(v, inst, map, depth + 1);
            return inst;
        }
    }
}
