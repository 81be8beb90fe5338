// Stand-in for Unity: Collider and its shapes, all handled as world axis-aligned boxes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each shape reports its local center and its half size scaled by the absolute lossy scale.
    /// bounds turns these into a world box: it rotates the three half axes, sums their absolute
    /// components and centers the box on the transformed local center. attachedRigidbody walks up
    /// through the parents to the first Rigidbody it finds.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Nearest Rigidbody on this object or its parents.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // Center and half size in local space, before scale.
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalExtents(Vector3 absScale) => Vector3.Scale(new Vector3(0.5f, 0.5f, 0.5f), absScale);

        // World box: the local box scaled by lossyScale, then the box enclosing it once rotated.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = t.lossyScale;
                Vector3 e = LocalExtents(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                Quaternion q = t.rotation;
                if (q != Quaternion.identity)
                {
                    Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
                    e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                }
                Bounds b = new Bounds(t.TransformPoint(LocalCenter), Vector3.zero);
                b.extents = e;
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        // A negative size counts as positive, as Unity forces it.
        internal override Vector3 LocalExtents(Vector3 s) => Vector3.Scale(new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f, s);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalExtents(Vector3 s)
        {
            float r = radius * Mathf.Max(s.x, s.y, s.z);
            return new Vector3(r, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;   // 0 = X, 1 = Y, 2 = Z
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalExtents(Vector3 s)
        {
            int a = direction, b = (direction + 1) % 3, c = (direction + 2) % 3;
            float r = radius * Math.Max(s[b], s[c]);
            Vector3 e = new Vector3(r, r, r);
            e[a] = Math.Max(height * 0.5f * s[a], r);
            return e;
        }
    }
}
