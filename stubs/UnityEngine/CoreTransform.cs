// Stand-in for Unity: Transform (local TRS, world values through the parent chain, hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        protected Transform() { }
        internal static Transform Create() => new Transform();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; (object)t != null; t = t.m_Parent)
                p = t.m_LocalPosition + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p);
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if ((object)m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            return DivideSafe(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }

        // A zero scale axis maps to 0, as Unity's safe inverse does.
        static Vector3 DivideSafe(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) => ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo);

        void ApplyRotation(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = Quaternion.Normalize(m_LocalRotation * q);
            else rotation = Quaternion.Normalize(q * rotation);
        }

        // Old API: turns about a world axis through the object's own position, angle in radians (as Unity's native call).
        [Obsolete("use Transform.Rotate instead.")]
        public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.Normalize(Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation);

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == m_Parent) return;
            bool was = m_GameObject.activeInHierarchy;
            SetParentQuiet(parent, worldPositionStays);
            bool now = m_GameObject.activeInHierarchy;
            if (!was && now) StubHost.Activate(m_GameObject);
            else if (was && !now) StubHost.Deactivate(m_GameObject);
        }
        internal void SetParentQuiet(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = parent;
            parent?.children.Add(this);
            if (!worldPositionStays) return;
            position = p;
            rotation = r;
            m_LocalScale = (object)parent == null ? s : DivideSafe(s, parent.lossyScale);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Child by name or relative path "a/b", inactive ones included.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        [Obsolete("FindChild has been deprecated. Use Find instead.")]
        public Transform FindChild(string name) => Find(name);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }
}
