// Stand-in for Unity: Application, Screen, Debug and the small enums beside them.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8, LinuxPlayer = 13
    }

    public static class Application
    {
        static string m_PersistentDataPath;

        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// Unity's Application.platform is read-only and reports the running player, but here it
        /// can be set and starts as LinuxPlayer.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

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
            // Unity's persistentDataPath cannot be assigned, but here it can.
            set => m_PersistentDataPath = value;
        }

        internal static void ResetState()
        {
            loadedLevel = 0;
            loadedLevelName = "";
            platform = RuntimePlatform.LinuxPlayer;
            m_PersistentDataPath = null;
        }

        /// <summary>
        /// A name missing from sceneNames still loads here, as index -1 with the scene cleared,
        /// while Unity refuses a level not in the build settings and logs an error.
        /// </summary>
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
        public static void CaptureScreenshot(string filename, int superSize) => File.WriteAllBytes(Path.GetFullPath(filename), blankPng);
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
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void ResetState()
        {
            width = 1280;
            height = 720;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    // Writes to the console only when the environment variable UNITY_STUB_LOG is set.
    public static class Debug
    {
        static readonly bool on = Environment.GetEnvironmentVariable("UNITY_STUB_LOG") != null;

        public static void Log(object message) { if (on) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (on) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { if (on) Console.WriteLine("Error: " + message); }
    }
}
