// Stand-in for Unity's Object.Instantiate: copies a GameObject hierarchy or a ScriptableObject through its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityStub
{
    internal static class Cloner
    {
        public static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is Component) && !(original is GameObject))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            GameObject root;
            Engine.cloning++;
            try
            {
                root = CloneTree(source, null, map);
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component from)
                        CopyFields(from, pair.Value, map);
                }
                root.name = source.name + "(Clone)";
                if (place)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                Engine.cloning--;
            }
            Engine.HierarchyChanged(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.SetActiveRaw(source.activeSelf);
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            if (!(parent is null))
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                    map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serial.Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map) ?? Serial.Empty(f.FieldType));
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case UnityEventBase ev:
                    UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(ev.GetType(), true);
                    // Every delegate in calls is carried over, and targets inside the cloned tree
                    // are remapped to their clones; Unity's Instantiate copies only persistent
                    // listeners and drops ones added with AddListener.
                    foreach (Delegate d in ev.calls)
                        copy.calls.Add(d.Target is Object t && map.TryGetValue(t, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
                    return copy;
                case Array array:
                    Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        a.SetValue(Copy(array.GetValue(i), map), i);
                    return a;
                case IList list when Serial.ElementType(list.GetType()) != null:
                    IList l = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        l.Add(Copy(item, map));
                    return l;
            }
            Type type = value.GetType();
            if (Serial.IsPlain(type))
                return value;
            object result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
