// Stands in for Unity: the legacy Animation component, AnimationState and AnimationClip (Transform curves only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal class Binding
        {
            public string path;
            public Type type;
            public string property;
            public AnimationCurve curve;
        }

        internal List<Binding> bindings = new List<Binding>();
        public bool legacy;
        public WrapMode wrapMode;

        // The time of the last key of its curves.
        public float length
        {
            get
            {
                float max = 0f;
                foreach (var b in bindings)
                    foreach (var k in b.curve.keys)
                        max = Math.Max(max, k.time);
                return max;
            }
        }

        // A curve set again on the same path and property replaces the old one; a null curve removes it.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
            if (curve != null)
                bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
        }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    // Each frame the playing states advance by deltaTime * speed and their clips' curves are written to
    // the transforms: localPosition / localEulerAngles (or localEulerAnglesRaw) / localScale .x .y .z.
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public int GetClipCount() { return states.Count; }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        // Starts the named state from its current time and stops the others.
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var s in states)
                if (s != state) { s.enabled = false; s.time = 0f; }
            state.enabled = true;
            return true;
        }

        protected internal override void OnHostUpdate()
        {
            // Every enabled state is sampled in turn, so where two states drive the same property,
            // the one later in the list wins; Unity blends them by weight instead.
            foreach (var s in states.ToArray())
            {
                if (!s.enabled || s.clip == null) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                float len = s.length;
                float t = s.time;
                bool ended = false;
                if (mode == WrapMode.Loop)
                    t = len > 0f ? t - (float)Math.Floor(t / len) * len : 0f;
                else if (mode == WrapMode.PingPong)
                    t = len > 0f ? len - Math.Abs(t - (float)Math.Floor(t / (2f * len)) * 2f * len - len) : 0f;
                else
                {
                    ended = mode != WrapMode.ClampForever && t >= len;
                    t = Math.Clamp(t, 0f, len);
                }
                Sample(s.clip, t);
                // A clip in Default mode (Unity's Once) stops at its end and rewinds.
                if (ended) { s.enabled = false; s.time = 0f; }
            }
        }

        void Sample(AnimationClip c, float t)
        {
            // Curves of one vector are gathered so each vector is written once.
            var values = new Dictionary<(Transform, string), Vector3>();
            foreach (var b in c.bindings)
            {
                // Bindings on any type but Transform are skipped here, unlike Unity, whose legacy
                // clips also drive float properties of other components.
                if (b.type != typeof(Transform)) continue;
                Transform target = FindPath(transform, b.path);
                int dot = b.property.LastIndexOf('.');
                if (target == null || dot < 0) continue;
                string prop = b.property.Substring(0, dot);
                if (prop == "localEulerAnglesRaw") prop = "localEulerAngles";
                int axis = b.property[dot + 1] - 'x';
                if (axis < 0 || axis > 2) continue;
                var key = (target, prop);
                if (!values.TryGetValue(key, out Vector3 v))
                {
                    if (prop == "localPosition") v = target.localPosition;
                    else if (prop == "localEulerAngles") v = target.localEulerAngles;
                    else if (prop == "localScale") v = target.localScale;
                    else continue;
                }
                values[key] = With(v, axis, b.curve.Evaluate(t));
            }
            foreach (var kv in values)
            {
                Transform target = kv.Key.Item1;
                if (kv.Key.Item2 == "localPosition") target.localPosition = kv.Value;
                else if (kv.Key.Item2 == "localEulerAngles") target.localEulerAngles = kv.Value;
                else target.localScale = kv.Value;
            }
        }

        static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
            return v;
        }

        // "" is the animated object itself; "a/b" walks down the children by name.
        static Transform FindPath(Transform root, string path)
        {
            if (string.IsNullOrEmpty(path)) return root;
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                for (int i = 0; i < t.childCount; i++)
                    if (t.GetChild(i).name == part) { next = t.GetChild(i); break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }
}
