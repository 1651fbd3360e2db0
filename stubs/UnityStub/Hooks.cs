// Stand-in for Unity's message lookup: the lifecycle methods of a script type, found by name and cached.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityStub
{
    /// <summary>
    /// In this stub the lookup covers only these nine messages. Unity also sends others, such as
    /// LateUpdate and FixedUpdate, and those have no entry here.
    /// </summary>
    internal sealed class Hooks
    {
        static readonly ConcurrentDictionary<Type, Hooks> cache = new ConcurrentDictionary<Type, Hooks>();
        public MethodInfo Awake, OnEnable, OnDisable, Start, Update, OnGUI, OnDestroy, OnApplicationPause, OnApplicationQuit;

        public static Hooks For(Type t) => cache.GetOrAdd(t, type => new Hooks
        {
            Awake = Find(type, "Awake", 0),
            OnEnable = Find(type, "OnEnable", 0),
            OnDisable = Find(type, "OnDisable", 0),
            Start = Find(type, "Start", 0),
            Update = Find(type, "Update", 0),
            OnGUI = Find(type, "OnGUI", 0),
            OnDestroy = Find(type, "OnDestroy", 0),
            OnApplicationPause = Find(type, "OnApplicationPause", 1),
            OnApplicationQuit = Find(type, "OnApplicationQuit", 0),
        });

        public static MethodInfo Find(Type t, string name, int parameters)
        {
            for (; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                        return m;
                }
            }
            return null;
        }
    }
}
