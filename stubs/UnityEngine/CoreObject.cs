// Stand-in for Unity: UnityEngine.Object (fake null, Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int m_InstanceID = ++nextId;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override int GetHashCode() => m_InstanceID;

        // Destroyed at the end of the frame (or t seconds later).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) StubHost.pendingDestroy.Add((obj, Time.timeD + t));
        }
        public static void DestroyImmediate(Object obj) => StubHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null) go.dontDestroyOnLoad = true;
        }

        // Objects on active GameObjects only.
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in StubHost.objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] a = FindObjectsOfType(typeof(T));
            T[] r = new T[a.Length];
            Array.Copy(a, r, a.Length);
            return r;
        }
        public static Object FindObjectOfType(Type type)
        {
            Object[] a = FindObjectsOfType(type);
            return a.Length > 0 ? a[0] : null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object Instantiate(Object original) => Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        // A GameObject (or a component's GameObject) is copied with its children and components; references
        // into the copied hierarchy are remapped to the copy. Other objects are copied field by field.
        static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object o = (Object)original.MemberwiseClone();
                o.m_InstanceID = ++nextId;
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            Transform t = copy.transform;
            if ((object)src.transform.parent != null) { t.m_LocalPosition = src.transform.position; t.m_LocalRotation = src.transform.rotation; }
            copy.name = src.name + "(Clone)";
            if ((object)parent != null) t.SetParentQuiet(parent, worldStays);
            if (setPose) { t.position = position; t.rotation = rotation; }
            if (copy.activeInHierarchy) StubHost.Activate(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, true);
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
                if (!(c is Transform)) pairs.Add((c, nc));
            }
            Transform st = src.transform, t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            foreach (Transform ch in st.children)
            {
                if (ch.gameObject.destroyed) continue;
                Transform ct = CopyTree(ch.gameObject, map, pairs).transform;
                ct.m_Parent = t;
                t.children.Add(ct);
            }
            return go;
        }

        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Own fields of the component's classes (not the engine's bookkeeping in Component/Behaviour/MonoBehaviour).
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CloneValue(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
        }

        // Hierarchy objects map to their copies; arrays, lists and other collections are new; serializable
        // plain classes (and the engine's own, like AnimationState) are copied as Unity's serializer would.
        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object m)) return m;
            Type t = v.GetType();
            if (v is Object || t.IsValueType || v is string || v is Delegate || v is Type || v is YieldInstruction) return v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < na.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CloneValue(e, map));
                return nl;
            }
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic")
            {
                try { object c = Activator.CreateInstance(t, v); map[v] = c; return c; }
                catch (Exception) { return v; }
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)
            {
                object o = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = o;
                for (Type tt = t; tt != null && tt != typeof(object); tt = tt.BaseType)
                    foreach (FieldInfo f in tt.GetFields(InstanceFields))
                        f.SetValue(o, CloneValue(f.GetValue(v), map));
                return o;
            }
            return v;
        }
    }
}
