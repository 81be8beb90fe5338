// Stand-in for Unity: Physics (raycasts against collider boxes, and the step run by StubHost each frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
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

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(new Ray(origin, direction), maxDistance, layerMask);
            hitInfo = default;
            foreach (RaycastHit h in hits)
                if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray) => Raycast(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => Cast(ray, maxDistance, layerMask).ToArray();
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) => RaycastAll(new Ray(origin, direction), Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end) => Linecast(start, end, out _, DefaultRaycastLayers);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) => Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Queryable(c, layerMask) && c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            return found.ToArray();
        }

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
            Vector3 p = ray.GetPoint(d), n = Vector3.zero;
            int axis = 0; float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Min(Math.Abs(p[i] - b.min[i]), Math.Abs(p[i] - b.max[i]));
                if (gap < best) { best = gap; axis = i; }
            }
            n[axis] = p[axis] < b.center[axis] ? -1f : 1f;
            hit.point = p; hit.normal = n; hit.distance = d; hit.collider = c;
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
            var contacts = new Dictionary<(Collider, Collider), Vector3[]>();   // point, normal towards the first, velocity of first relative to second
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
                    Vector3 rel = bodies[i].velocity - (bodies[j] != null ? bodies[j].velocity : Vector3.zero);
                    Vector3 normal = Separate(boxes[i], boxes[j], ra, rb);
                    // Moved bodies' boxes follow them for the rest of this step.
                    for (int k = 0; k < n; k++)
                        if (bodies[k] != null && (bodies[k] == ra || bodies[k] == rb)) boxes[k] = all[k].bounds;
                    now[(a, b)] = false;
                    contacts[(a, b)] = new[] { ContactPointBetween(boxes[i], boxes[j]), normal, rel };
                }
            }

            var messages = new List<(Collider self, Collider other, string name, object arg)>();
            foreach (var pair in now)
            {
                bool stay = Find(touching, pair.Key, out bool wasTrigger) && wasTrigger == pair.Value;
                AddMessages(messages, pair.Key.Item1, pair.Key.Item2, pair.Value, stay ? "Stay" : "Enter", pair.Value ? null : contacts[pair.Key]);
            }
            foreach (var pair in touching)
            {
                bool still = Find(now, pair.Key, out bool isTrigger) && isTrigger == pair.Value;
                // Pairs whose collider was disabled, destroyed or deactivated are dropped without an Exit, as in Unity.
                if (!still && Alive(pair.Key.Item1) && Alive(pair.Key.Item2))
                    AddMessages(messages, pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit", null);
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

        static void AddMessages(List<(Collider, Collider, string, object)> messages, Collider a, Collider b, bool trigger, string phase, Vector3[] contact)
        {
            if (trigger)
            {
                messages.Add((a, b, "OnTrigger" + phase, b));
                messages.Add((b, a, "OnTrigger" + phase, a));
                return;
            }
            // An Exit carries no contact points.
            Vector3 rel = contact != null ? contact[2] : Vector3.zero;
            messages.Add((a, b, "OnCollision" + phase, MakeCollision(a, b, contact, 1f, -rel)));
            messages.Add((b, a, "OnCollision" + phase, MakeCollision(b, a, contact, -1f, rel)));
        }

        static Collision MakeCollision(Collider self, Collider other, Vector3[] contact, float side, Vector3 relativeVelocity)
        {
            ContactPoint[] points = contact == null ? new ContactPoint[0]
                : new[] { new ContactPoint { point = contact[0], normal = contact[1] * side, thisCollider = self, otherCollider = other } };
            return new Collision { collider = other, rigidbody = other.attachedRigidbody, relativeVelocity = relativeVelocity, contacts = points };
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

        static Vector3 ContactPointBetween(Bounds a, Bounds b)
            => (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;

        // Pushes the dynamic side(s) out along the axis of least penetration (axes frozen on a moved
        // body are skipped) and, when they touch, takes away their velocity into the other.
        // Returns the normal from b to a.
        static Vector3 Separate(Bounds a, Bounds b, Rigidbody ra, Rigidbody rb)
        {
            int axis = -1; float depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Frozen(ra, i) && (rb == null || Frozen(rb, i))) continue;
                float d = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
                if (d < depth) { depth = d; axis = i; }
            }
            Vector3 normal = Vector3.zero;
            if (axis < 0) return normal;
            normal[axis] = a.center[axis] < b.center[axis] ? -1f : 1f;
            bool moveA = ra != null && !Frozen(ra, axis), moveB = rb != null && !Frozen(rb, axis);
            if (depth > Epsilon && Penetrate(a, b) && (moveA || moveB))
            {
                float share = moveA && moveB ? 0.5f : 1f;
                if (moveA) ra.transform.position += normal * (depth * share);
                if (moveB) rb.transform.position -= normal * (depth * share);
            }
            if (depth < -Epsilon) return normal;   // only near each other: nothing to stop
            if (moveA && Vector3.Dot(ra.velocity, normal) < 0f) ra.velocity -= normal * Vector3.Dot(ra.velocity, normal);
            if (moveB && Vector3.Dot(rb.velocity, normal) > 0f) rb.velocity -= normal * Vector3.Dot(rb.velocity, normal);
            return normal;
        }

        static bool Frozen(Rigidbody rb, int axis) => rb == null || (rb.constraints & (RigidbodyConstraints)(2 << axis)) != 0;
    }
}
