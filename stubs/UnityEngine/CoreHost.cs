// Stand-in for Unity: the player loop (StubHost, not Unity API) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        internal static bool inFixed;

        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time, while Unity gives Time.fixedTime
        /// there.
        /// </summary>
        public static float time => (float)timeD;
        // Setting deltaTime changes the length of the host's frames.
        public static float deltaTime { get => inFixed ? fixedDeltaTime : unscaledDeltaTime * timeScale; set => unscaledDeltaTime = value; }
        /// <summary>
        /// Each frame advances by this fixed amount rather than by the measured real time between
        /// frames as in Unity. The deltaTime setter also writes it, which Unity does not allow
        /// because its deltaTime is read-only.
        /// </summary>
        public static float unscaledDeltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void ResetState()
        {
            timeD = unscaledD = 0;
            inFixed = false;
            unscaledDeltaTime = 0.02f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class StubHost
    {
        public static List<string> sceneNames = new List<string>();
        public static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();   // the scene's objects, creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static bool inFrame;
        static int stamp;

        // ---- Loop ----

        public static void Frame()
        {
            inFrame = true;
            try
            {
                Input.BeginFrame();
                Time.unscaledD += Time.unscaledDeltaTime;
                Time.timeD += Time.deltaTime;
                Time.frameCount++;

                RunStarts();
                // Exactly one fixed step runs per frame, whatever the frame's length, while Unity
                // runs as many as the elapsed time calls for, which can be none or several. For
                // example, with a deltaTime of 0.05 s and a fixedDeltaTime of 0.02 s, Unity takes
                // two or three steps where this takes one.
                if (Time.timeScale > 0f)
                {
                    Time.inFixed = true;
                    Broadcast("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    TickCoroutines(Coroutine.Wait.FixedUpdate);
                    Time.inFixed = false;
                }
                RunStarts();
                Broadcast("Update");
                TickCoroutines(Coroutine.Wait.Frame);
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.components.ToArray())
                        if (!c.destroyed && !(c is Behaviour b && !b.m_Enabled))
                        {
                            try { c.OnHostUpdate(); }
                            catch (Exception e) { Report(e); }
                        }
                }
                Broadcast("LateUpdate");
                TickCoroutines(Coroutine.Wait.EndOfFrame);
                ProcessDestroys();
                TickLoads();
            }
            finally { inFrame = false; Time.inFixed = false; }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void RunFor(float seconds)
        {
            double end = Time.unscaledD + seconds - 1e-6;
            while (Time.unscaledD < end) Frame();
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        // Enabled behaviours on active objects.
        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb && mb.m_Enabled && !mb.destroyed) list.Add(mb);
            return list;
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;

        // Start runs once, before a behaviour's first FixedUpdate/Update; objects made by a Start get theirs too.
        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb.started || !mb.awoken || !Live(mb)) continue;
                    mb.started = again = true;
                    Call(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && Live(mb)) Call(mb, message);
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = pendingDestroy.Where(p => p.due <= Time.timeD + 1e-5).ToList();
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => p.due <= Time.timeD + 1e-5);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        static void TickLoads()
        {
            foreach (AsyncOperation op in loads.ToArray())
            {
                // Every async load here takes the same number of frames, whatever the scene.
                // Progress goes to 0.3, 0.6 and then 0.9 over three frames, and the load completes
                // on the next frame that allows activation, while in Unity the time depends on the
                // actual load.
                if (op.m_Steps < 3) { op.m_Steps++; op.progress = op.m_Steps >= 3 ? 0.9f : op.m_Steps * 0.3f; continue; }
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                LoadScene(op.m_Level, op.m_LevelName);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        // Clears every object not kept by DontDestroyOnLoad, builds the new scene and tells everyone.
        internal static void LoadScene(int index, string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && (object)go.m_Transform.m_Parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            if (name != null && sceneBuilders.TryGetValue(name, out Action build)) build();
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (Live(mb)) Call(mb, "OnLevelWasLoaded", index);
        }

        // ---- Messages ----

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        // The named method (any access, own or inherited) with at most one parameter.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { m = mi; break; }
            messageCache[(type, name)] = m;
            return m;
        }

        // Calls a message if the behaviour has it; a returned IEnumerator runs as a coroutine. Exceptions are
        // reported and swallowed, as Unity logs them and goes on.
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return false;
            object r;
            try { r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); return true; }
            catch (ArgumentException e) { Report(e); return true; }
            if (r is IEnumerator routine && !mb.destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, routine, name);
            return true;
        }

        internal static void Report(Exception e) => Console.Error.WriteLine("[UnityStub] " + e);

        // ---- Lifecycle ----

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.enableCalled && !mb.destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        // go has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) AwakeAndEnable(mb);
                if (!go.activeInHierarchy) return;
            }
            foreach (Transform ch in go.m_Transform.children.ToArray())
                if (ch.m_GameObject.m_Active && !ch.m_GameObject.destroyed) Activate(ch.m_GameObject);
        }

        // go has just stopped being active: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                    StopCoroutines(mb, co => true);
                }
            foreach (Transform ch in go.m_Transform.children.ToArray())
                if (ch.m_GameObject.m_Active) Deactivate(ch.m_GameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.awoken || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.enableCalled) { mb.enableCalled = true; Call(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            // A Transform passed here is silently ignored, while Unity refuses to destroy a
            // Transform and logs an error.
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go, true);
                DestroyTree(go, false);
                go.m_Transform.m_Parent?.children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
            else if (o is Transform) { }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                    EndBehaviour(mb);
                }
                c.destroyed = true;
                c.m_GameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        // Run twice: every OnDestroy of the tree first, so each still finds the others (as in Unity), then the marks.
        static void DestroyTree(GameObject go, bool end)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!end) c.destroyed = true;
                else if (c is MonoBehaviour mb) EndBehaviour(mb);
            }
            foreach (Transform ch in go.m_Transform.children.ToArray()) DestroyTree(ch.m_GameObject, end);
            if (end) return;
            go.destroyed = true;
            objects.Remove(go);
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.awoken) Call(mb, "OnDestroy");
            StopCoroutines(mb, co => true);
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (!mb.m_GameObject.activeInHierarchy || mb.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            return Run(mb, routine, methodName);
        }

        static Coroutine Run(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if ((object)c.owner == mb && !c.done && match(c)) Stop(c);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            if (c.nested != null && !c.nested.done) Stop(c.nested);
        }

        static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }

            object y = c.routine.Current;
            c.yieldFrame = Time.frameCount;
            c.yieldStamp = ++stamp;
            c.waitFor = y;
            c.nested = null;
            switch (y)
            {
                case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.resumeAt = Time.timeD + w.m_Seconds; break;
                case WaitForFixedUpdate _: c.wait = Coroutine.Wait.FixedUpdate; break;
                case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
                case AsyncOperation _:
                case CustomYieldInstruction _: c.wait = Coroutine.Wait.Poll; break;
                case Coroutine inner: WaitFor(c, inner); break;
                case IEnumerator e:
                    Coroutine n = Run(c.owner, e, null);
                    WaitFor(c, n);
                    if (!n.done) c.nested = n;
                    break;
                default: c.wait = Coroutine.Wait.Frame; break;
            }
        }

        static void WaitFor(Coroutine c, Coroutine inner)
        {
            if (inner.done) { c.wait = Coroutine.Wait.Frame; return; }
            c.wait = Coroutine.Wait.Inner;
            c.waitFor = inner;
            (inner.waiters ??= new List<Coroutine>()).Add(c);
        }

        // A finished coroutine wakes those waiting on it at once.
        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            if (c.waiters == null) return;
            foreach (Coroutine w in c.waiters.ToArray())
                if (!w.done && w.wait == Coroutine.Wait.Inner && w.waitFor == c) Resume(w);
        }

        static void TickCoroutines(Coroutine.Wait phase)
        {
            int phaseStamp = stamp;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed) continue;
                bool go;
                if (phase != Coroutine.Wait.Frame) go = c.wait == phase && c.yieldStamp <= phaseStamp;
                else if (Time.frameCount <= c.yieldFrame) go = false;
                else switch (c.wait)
                {
                    case Coroutine.Wait.Frame: go = true; break;
                    case Coroutine.Wait.Seconds: go = Time.timeD + 1e-5 >= c.resumeAt; break;
                    case Coroutine.Wait.Poll: go = c.waitFor is AsyncOperation op ? op.isDone : !((CustomYieldInstruction)c.waitFor).keepWaiting; break;
                    default: go = false; break;
                }
                if (go) Resume(c);
            }
        }

        // ---- Reset ----

        static List<MethodInfo> resetters;
        static List<(FieldInfo field, object value)> snapshot;

        // Destroys every object, resets the engine's static state and the game's static fields.
        public static void Reset()
        {
            inFrame = false;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && (object)go.m_Transform.m_Parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            loads.Clear();

            // Every engine class with state has an internal static ResetState() (Time, Input, Screen,
            // Application, Resources, Physics, Random, Social, ...).
            resetters ??= typeof(Object).Assembly.GetTypes()
                .Select(t => t.GetMethod("ResetState", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null))
                .Where(m => m != null).ToList();
            foreach (MethodInfo m in resetters) m.Invoke(null, null);

            RestoreStatics();
        }

        // Arrays, lists, dictionaries and sets are kept as shallow copies, so a run's changes don't stay.
        static object Fresh(object v)
        {
            if (v is Array a) return a.Clone();
            Type t = v?.GetType();
            if (t == null || !t.IsGenericType) return v;
            Type g = t.GetGenericTypeDefinition();
            return g == typeof(List<>) || g == typeof(Dictionary<,>) || g == typeof(HashSet<>) ? Activator.CreateInstance(t, v) : v;
        }

        static void RestoreStatics()
        {
            if (snapshot != null)
            {
                foreach (var (f, v) in snapshot) f.SetValue(null, Fresh(v));
                return;
            }
            Assembly asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
            if (asm == null)
            {
                try { asm = Assembly.Load(new AssemblyName("Assembly-CSharp")); }
                catch (Exception) { return; }
            }
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            snapshot = new List<(FieldInfo, object)>();
            foreach (Type t in types)
            {
                if (t.ContainsGenericParameters) continue;
                try
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly)
                        {
                            snapshot.Add((f, Fresh(f.GetValue(null))));
                        }
                }
                catch (TypeInitializationException) { }
            }
        }
    }
}
