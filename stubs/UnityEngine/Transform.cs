// Stand-in for Unity's UnityEngine.Transform and RectTransform (hierarchy, TRS through the parent chain, rect layout values).
using System.Collections;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 position
        {
            get => parentT is null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? m_LocalRotation : parentT.rotation * m_LocalRotation;
            set => m_LocalRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            // Only a getter exists here, so localEulerAngles cannot be assigned as it can in
            // Unity.
            get => m_LocalRotation.eulerAngles;
        }

        /// <summary>
        /// Internal here, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale => parentT is null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);

        public Transform parent
        {
            get => parentT;
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public bool IsChildOf(Transform ancestor)
        {
            for (Transform t = this; !(t is null); t = t.parentT)
            {
                if (ReferenceEquals(t, ancestor))
                    return true;
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentT is null ? local : parentT.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(m_LocalRotation) * ((parentT is null ? p : parentT.InverseTransformPoint(p)) - m_LocalPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; !(t is null); t = t.parentT)
            {
                if (ReferenceEquals(t, this))
                    return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool active = go.activeInHierarchy, asset = go.IsAsset;
            parentT?.children.Remove(this);
            parentT = p;
            if (!(p is null))
            {
                p.children.Add(this);
                go.asset = go.keep = false;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (active != go.activeInHierarchy || asset != go.IsAsset)
                Engine.HierarchyChanged(go);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null)
                    return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These four are plain fields here, so changing them triggers nothing; Unity exposes them
        /// as properties that mark the layout dirty.
        /// </summary>
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        Vector2 ParentSize => parentT is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);

        Vector2 AnchorReference
        {
            get
            {
                if (!(parentT is RectTransform p))
                    return Vector2.zero;
                Rect r = p.rect;
                Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set
            {
                Vector2 v = value + AnchorReference;
                localPosition = new Vector3(v.x, v.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 s = Vector2.Scale(ParentSize, anchorMax - anchorMin) + sizeDelta;
                if (parentT is null && GetComponent<Canvas>() != null)
                    s = new Vector2(Screen.width, Screen.height) / (localScale.x == 0 ? 1 : localScale.x);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
