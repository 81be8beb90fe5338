// Stand-in for Unity: Application, Screen, Debug, PlayerPrefs and the small enums beside them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }

    public static class Application
    {
        static string m_PersistentDataPath;

        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);

        // A fresh temporary folder after each StubHost.Reset, unless set.
        public static string persistentDataPath
        {
            get
            {
                if (m_PersistentDataPath == null)
                {
                    m_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unitystub-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(m_PersistentDataPath);
                }
                return m_PersistentDataPath;
            }
            set => m_PersistentDataPath = value;
        }

        internal static void ResetState()
        {
            loadedLevel = 0;
            loadedLevelName = "";
            platform = RuntimePlatform.LinuxPlayer;
            targetFrameRate = -1;
            m_PersistentDataPath = null;
        }

        public static void LoadLevel(int index) => Load(NewLoad(index, NameOf(index), 3));
        public static void LoadLevel(string name) => Load(NewLoad(StubHost.sceneNames.IndexOf(name), name, 3));
        public static AsyncOperation LoadLevelAsync(int index) => NewLoad(index, NameOf(index), 0);
        public static AsyncOperation LoadLevelAsync(string levelName) => NewLoad(StubHost.sceneNames.IndexOf(levelName), levelName, 0);

        static string NameOf(int index) => index >= 0 && index < StubHost.sceneNames.Count ? StubHost.sceneNames[index] : "";

        static AsyncOperation NewLoad(int index, string name, int steps)
        {
            var op = new AsyncOperation { m_Level = index, m_LevelName = name, m_Steps = steps, progress = steps >= 3 ? 0.9f : 0f };
            StubHost.loads.Add(op);
            return op;
        }

        // A plain LoadLevel happens at the end of the frame, or at once when called outside a frame.
        static void Load(AsyncOperation op)
        {
            if (StubHost.inFrame) return;
            StubHost.loads.Remove(op);
            StubHost.LoadScene(op.m_Level, op.m_LevelName);
            op.isDone = true;
            op.progress = 1f;
        }

        static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        // Writes a blank 1x1 PNG (a relative name is under the working directory).
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 0);
        public static void CaptureScreenshot(string filename, int superSize) => File.WriteAllBytes(Path.GetFullPath(filename), blankPng);

        public static void Quit() { }
        public static void OpenURL(string url) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void ResetState()
        {
            width = 1280;
            height = 720;
            dpi = 96f;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    // Writes to the console only when the environment variable UNITY_STUB_LOG is set.
    public static class Debug
    {
        static readonly bool on = Environment.GetEnvironmentVariable("UNITY_STUB_LOG") != null;

        public static void Log(object message) { if (on) Console.WriteLine(message); }
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) { if (on) Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) { if (on) Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) { if (on) Console.WriteLine(exception); }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }

    // Kept in memory for the run (cleared by StubHost.Reset).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void ResetState() => values.Clear();

        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        public static void Save() { }
    }
}
