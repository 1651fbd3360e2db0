// Stand-in for Unity's serialization rules (which fields and types Unity serializes), shared by Instantiate and JsonUtility.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace UnityStub
{
    internal static class Serial
    {
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Fields(Type type) => fields.GetOrAdd(type, t =>
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (; t != null && t != typeof(object) && t != typeof(UnityEngine.Object); t = t.BaseType)
            {
                List<FieldInfo> own = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // This stub skips a private field marked only with [SerializeReference], and
                    // abstract or interface field types fail IsSerializable. Unity serializes such
                    // fields by reference.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType))
                        continue;
                    own.Add(f);
                }
                list.InsertRange(0, own);
            }
            return list.ToArray();
        });

        public static object Empty(Type t)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || typeof(UnityEngine.Object).IsAssignableFrom(t))
                return null;
            return Activator.CreateInstance(t, true);
        }

        public static void FillNulls(object obj)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) == null && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(obj, Empty(f.FieldType));
            }
        }

        public static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
                return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return t.GetGenericArguments()[0];
            return null;
        }

        public static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

        public static bool IsSerializable(Type t)
        {
            Type e = ElementType(t);
            if (e != null)
                return ElementType(e) == null && IsSerializable(e);
            if (t.IsArray)
                return false;
            if (IsPlain(t) || typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition && !(t.Namespace ?? "").StartsWith("System");
        }
    }
}
