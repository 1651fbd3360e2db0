// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour, ScriptableObject and the serialization attributes.
using System;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null)
                return b is null || b.destroyed;
            if (b is null)
                return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else
                go.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || go.IsAsset || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                        return c;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, keep;
        bool active = true;
        readonly RectTransform rect;

        public GameObject(string name)
        {
            this.name = name;
            rect = new RectTransform();
            Engine.objects.Add(this);
            Attach(rect);
        }

        /// <summary>
        /// A plain field accepts any string in this stub, unlike Unity, which throws when a tag
        /// that is not defined is assigned.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform => rect;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (rect.parent is null || rect.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => Root.asset;

        internal GameObject Root
        {
            get
            {
                Transform t = rect;
                while (!(t.parent is null))
                    t = t.parent;
                return t.gameObject;
            }
        }

        internal void SetActiveRaw(bool value) => active = value;

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy)
                Engine.HierarchyChanged(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                Engine.Sync(b);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return rect;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default;
        }

        // Unity searches the object itself whatever its state, and skips deactivated children.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in rect.children)
            {
                if (!includeInactive && !child.gameObject.activeSelf)
                    continue;
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    list.Add(t);
            }
            foreach (Transform child in rect.children)
            {
                if (includeInactive || child.gameObject.activeSelf)
                    child.gameObject.Collect(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = rect; !(t is null); t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour b)
                    Engine.Sync(b);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    /// <summary>
    /// This stub has no CreateInstance and allows plain construction, whereas Unity creates
    /// ScriptableObjects through ScriptableObject.CreateInstance and warns when one is made with
    /// new.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
