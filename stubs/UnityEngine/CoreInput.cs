// Stand-in for Unity: Input (read side as Unity; test setters fill the state seen from the next frame), Touch, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        class Finger { public int id; public Vector2 pos, last; public bool isNew, release; public TouchPhase phase; }

        static readonly List<Finger> fingers = new List<Finger>();
        static Touch[] current = new Touch[0];
        static bool mousePending, mouseNow, mousePrev;
        static HashSet<KeyCode> keysPending = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
        static HashSet<string> buttonsPending = new HashSet<string>(), buttonsNow = new HashSet<string>(), buttonsPrev = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joystickNames = new string[0];

        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; private set; }

        // ---- Test setters ----

        // Presses (phase Began next frame) or moves a finger.
        public static void SetTouch(int fingerId, Vector2 screenPos)
        {
            Finger f = fingers.Find(x => x.id == fingerId);
            if (f == null || f.phase == TouchPhase.Ended)
            {
                if (f != null) fingers.Remove(f);
                fingers.Add(new Finger { id = fingerId, pos = screenPos, last = screenPos, isNew = true });
            }
            else { f.pos = screenPos; f.release = false; }
        }

        // The finger shows phase Ended for one frame, then is gone.
        public static void ReleaseTouch(int fingerId)
        {
            Finger f = fingers.Find(x => x.id == fingerId);
            if (f != null && f.phase != TouchPhase.Ended) f.release = true;
        }

        public static void SetKey(KeyCode key, bool down) { if (down) keysPending.Add(key); else keysPending.Remove(key); }
        public static void SetButton(string buttonName, bool down) { if (down) buttonsPending.Add(buttonName); else buttonsPending.Remove(buttonName); }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetJoystickNames(params string[] names) => joystickNames = names;

        // Called by the host at the start of each frame: turns the set state into this frame's state.
        internal static void BeginFrame()
        {
            fingers.RemoveAll(f => f.phase == TouchPhase.Ended && !f.isNew);
            var touches = new List<Touch>();
            foreach (Finger f in fingers)
            {
                Vector2 delta = f.pos - f.last;
                if (f.isNew) { f.isNew = false; f.phase = TouchPhase.Began; delta = Vector2.zero; }
                else if (f.release) f.phase = TouchPhase.Ended;
                else f.phase = delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
                f.last = f.pos;
                touches.Add(new Touch { fingerId = f.id, position = f.pos, phase = f.phase });
            }
            current = touches.ToArray();
            mousePrev = mouseNow;
            mouseNow = mousePending;
            keysPrev = keysNow;
            keysNow = new HashSet<KeyCode>(keysPending);
            buttonsPrev = buttonsNow;
            buttonsNow = new HashSet<string>(buttonsPending);
        }

        internal static void ResetState()
        {
            fingers.Clear();
            current = new Touch[0];
            mousePending = mouseNow = mousePrev = false;
            mousePosition = Vector3.zero;
            keysPending.Clear(); keysNow.Clear(); keysPrev.Clear();
            buttonsPending.Clear(); buttonsNow.Clear(); buttonsPrev.Clear();
            axes.Clear();
            joystickNames = new string[0];
            acceleration = Vector3.zero;
        }

        // ---- Unity read side ----

        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();

        public static bool GetMouseButton(int button) => button == 0 && mouseNow;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseNow && !mousePrev;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseNow && mousePrev;

        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key) && !keysPrev.Contains(key);

        public static bool GetButton(string buttonName) => buttonsNow.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsNow.Contains(buttonName) && !buttonsPrev.Contains(buttonName);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();
    }

    public enum KeyCode
    {
        V = 118
    }
}
