// Stand-in for Unity: Physics (raycasts against collider boxes, and the step run by StubHost each frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        const float Skin = 0.01f;      // boxes this close still touch, so a body resting on the floor keeps its collision
        const float Epsilon = 1e-4f;   // overlaps thinner than this are only rounding

        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = defaultGravity;
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly int[] ignoredLayers = new int[32];   // bit j of entry i: layers i and j don't touch

        // Pairs touching at the end of the last step (value: true for a trigger pair).
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        // Called by StubHost.Reset.
        internal static void ResetState()
        {
            gravity = defaultGravity;
            queriesHitTriggers = true;
            Array.Clear(ignoredLayers, 0, 32);
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) { ignoredLayers[layer1] |= 1 << layer2; ignoredLayers[layer2] |= 1 << layer1; }
            else { ignoredLayers[layer1] &= ~(1 << layer2); ignoredLayers[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignoredLayers[layer1] & (1 << layer2)) != 0;

        // ---- Queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(new Ray(origin, direction), maxDistance, layerMask);
            hitInfo = default;
            foreach (RaycastHit h in hits)
                if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        static bool Queryable(Collider c, int layerMask)
            => c.enabled && (queriesHitTriggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0;

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit = default;
                if (Queryable(c, layerMask) && RaycastCollider(c, ray, maxDistance, ref hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Ray against one collider's box; as in Unity a ray starting inside a collider doesn't hit it.
        internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Bounds b = c.bounds;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
            hit.point = ray.GetPoint(d); hit.distance = d; hit.collider = c;
            return true;
        }

        // ---- Simulation ----

        // One physics step, run by the host loop after FixedUpdate: move the bodies (blocked by solid
        // colliders), separate what still overlaps, then send the trigger and collision messages.
        internal static void Simulate(float dt)
        {
            List<Collider> all = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Rigidbody owner = c.attachedRigidbody;
                if (c.enabled && (owner == null || owner.detectCollisions)) all.Add(c);
            }
            int n = all.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            Bounds[] boxes = new Bounds[n];
            for (int i = 0; i < n; i++) { bodies[i] = all[i].attachedRigidbody; boxes[i] = all[i].bounds; }

            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                Vector3 move = rb.Integrate(dt);
                for (int axis = 0; axis < 3; axis++)
                    if (move[axis] != 0f) MoveAlong(rb, axis, move[axis], all, bodies, boxes);
            }

            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < n; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (bodies[j] != null && j < i) || bodies[j] == bodies[i]) continue;
                    Collider a = all[i], b = all[j];
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!Touch(boxes[i], boxes[j])) continue;
                    if (a.isTrigger || b.isTrigger) { now[(a, b)] = true; continue; }
                    Rigidbody ra = bodies[i].isKinematic ? null : bodies[i], rb = bodies[j] != null && !bodies[j].isKinematic ? bodies[j] : null;
                    if (ra == null && rb == null) continue;
                    Separate(boxes[i], boxes[j], ra, rb);
                    // Moved bodies' boxes follow them for the rest of this step.
                    for (int k = 0; k < n; k++)
                        if (bodies[k] != null && (bodies[k] == ra || bodies[k] == rb)) boxes[k] = all[k].bounds;
                    now[(a, b)] = false;
                }
            }

            var messages = new List<(Collider self, Collider other, string name, object arg)>();
            foreach (var pair in now)
            {
                bool stay = Find(touching, pair.Key, out bool wasTrigger) && wasTrigger == pair.Value;
                AddMessages(messages, pair.Key.Item1, pair.Key.Item2, pair.Value, stay ? "Stay" : "Enter");
            }
            foreach (var pair in touching)
            {
                bool still = Find(now, pair.Key, out bool isTrigger) && isTrigger == pair.Value;
                // Pairs whose collider was disabled, destroyed or deactivated are dropped without an Exit, as in Unity.
                if (!still && Alive(pair.Key.Item1) && Alive(pair.Key.Item2))
                    AddMessages(messages, pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            }
            touching = now;

            foreach (var m in messages)
            {
                if (m.self == null) continue;
                GameObject go = m.self.gameObject;
                go.SendMessage(m.name, m.arg, SendMessageOptions.DontRequireReceiver);
                Rigidbody owner = m.self.attachedRigidbody;
                if (owner != null && owner.gameObject != go) owner.gameObject.SendMessage(m.name, m.arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Moves a dynamic body along one axis; a solid collider it runs into stops it at its face
        // and takes that velocity component away.
        static void MoveAlong(Rigidbody body, int axis, float delta, List<Collider> all, Rigidbody[] bodies, Bounds[] boxes)
        {
            int n = all.Count;
            Vector3 shift = Vector3.zero;
            shift[axis] = delta;
            float allowed = delta;
            bool blocked = false;
            for (int k = 0; k < n; k++)
            {
                if (bodies[k] != body || all[k].isTrigger) continue;
                Bounds from = boxes[k], to = from;
                to.center += shift;
                for (int j = 0; j < n; j++)
                {
                    if (bodies[j] == body || all[j].isTrigger || GetIgnoreLayerCollision(all[k].gameObject.layer, all[j].gameObject.layer)) continue;
                    Bounds other = boxes[j];
                    if (!Penetrate(to, other)) continue;
                    // Only a face it reaches during this move blocks it (not one it already overlapped).
                    float gap = delta > 0f ? other.min[axis] - from.max[axis] : other.max[axis] - from.min[axis];
                    if (delta > 0f ? gap < -Epsilon : gap > Epsilon) continue;
                    if (delta > 0f ? gap < allowed : gap > allowed) allowed = delta > 0f ? Math.Max(gap, 0f) : Math.Min(gap, 0f);
                    blocked = true;
                }
            }
            shift[axis] = allowed;
            body.transform.position += shift;
            for (int k = 0; k < n; k++)
                if (bodies[k] == body) boxes[k].center += shift;
            if (blocked)
            {
                Vector3 v = body.velocity;
                v[axis] = 0f;
                body.velocity = v;
            }
        }

        // A pair may be listed in either order from one step to the next.
        static bool Find(Dictionary<(Collider, Collider), bool> pairs, (Collider, Collider) key, out bool trigger)
            => pairs.TryGetValue(key, out trigger) || pairs.TryGetValue((key.Item2, key.Item1), out trigger);

        static bool Alive(Collider c)
        {
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
            Rigidbody rb = c.attachedRigidbody;
            return rb == null || rb.detectCollisions;
        }

        static void AddMessages(List<(Collider, Collider, string, object)> messages, Collider a, Collider b, bool trigger, string phase)
        {
            if (trigger)
            {
                messages.Add((a, b, "OnTrigger" + phase, b));
                messages.Add((b, a, "OnTrigger" + phase, a));
                return;
            }
            messages.Add((a, b, "OnCollision" + phase, new Collision()));
            messages.Add((b, a, "OnCollision" + phase, new Collision()));
        }

        static bool Touch(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++)
                if (amin[i] > bmax[i] + Skin || amax[i] < bmin[i] - Skin) return false;
            return true;
        }

        // Overlap deeper than rounding on every axis.
        static bool Penetrate(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++)
                if (amin[i] > bmax[i] - Epsilon || amax[i] < bmin[i] + Epsilon) return false;
            return true;
        }

        // Pushes the dynamic side(s) out along the axis of least penetration (axes frozen on a moved
        // body are skipped) and, when they touch, takes away their velocity into the other.
        static void Separate(Bounds a, Bounds b, Rigidbody ra, Rigidbody rb)
        {
            int axis = -1; float depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Frozen(ra, i) && (rb == null || Frozen(rb, i))) continue;
                float d = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
                if (d < depth) { depth = d; axis = i; }
            }
            Vector3 normal = Vector3.zero;
            if (axis < 0) return;
            normal[axis] = a.center[axis] < b.center[axis] ? -1f : 1f;
            bool moveA = ra != null && !Frozen(ra, axis), moveB = rb != null && !Frozen(rb, axis);
            if (depth > Epsilon && Penetrate(a, b) && (moveA || moveB))
            {
                float share = moveA && moveB ? 0.5f : 1f;
                if (moveA) ra.transform.position += normal * (depth * share);
                if (moveB) rb.transform.position -= normal * (depth * share);
            }
            if (depth < -Epsilon) return;   // only near each other: nothing to stop
            if (moveA && Vector3.Dot(ra.velocity, normal) < 0f) ra.velocity -= normal * Vector3.Dot(ra.velocity, normal);
            if (moveB && Vector3.Dot(rb.velocity, normal) > 0f) rb.velocity -= normal * Vector3.Dot(rb.velocity, normal);
        }

        static bool Frozen(Rigidbody rb, int axis) => rb == null || (rb.constraints & (RigidbodyConstraints)(2 << axis)) != 0;
    }
}
