// Stand-in for Unity: Input (read side as Unity; test setters fill the state seen from the next frame), Touch, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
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

        public static void SetMouse(bool pressed, Vector3 screenPos) { mousePending = pressed; mousePosition = screenPos; }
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
                touches.Add(new Touch { fingerId = f.id, position = f.pos, deltaPosition = delta, deltaTime = Time.unscaledDeltaTime, tapCount = 1, phase = f.phase });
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
        public static Touch GetTouch(int index) => current[index];
        public static Touch[] touches => (Touch[])current.Clone();

        public static bool GetMouseButton(int button) => button == 0 && mouseNow;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseNow && !mousePrev;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseNow && mousePrev;

        public static bool GetKey(KeyCode key) => keysNow.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key) && !keysPrev.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keysNow.Contains(key) && keysPrev.Contains(key);

        public static bool GetButton(string buttonName) => buttonsNow.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsNow.Contains(buttonName) && !buttonsPrev.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !buttonsNow.Contains(buttonName) && buttonsPrev.Contains(buttonName);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334,
        JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339,
        JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344,
        JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349
    }
}
