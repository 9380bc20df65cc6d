// Stand-in for Unity: Application (paths, platform, Quit, log callback, level loading).
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback s_logCallback;
        static string s_loadedLevelName = "";

        public static string dataPath { get { return Engine.DataPath; } }

        public static string persistentDataPath
        {
            get { return Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(Path.GetTempPath(), "unity-standin", "cache"); }
        }

        // false: this is the player. (The host may set it to play one level as the editor does.)
        public static bool isEditor { get; internal set; }
        public static bool isPlaying { get { return true; } }
        public static bool isLoadingLevel { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static string loadedLevelName { get { return s_loadedLevelName; } }

        public static void Quit()
        {
            if (Engine.QuitRequested) {
                return;
            }
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// Only logs the URL in this stub; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only logs the name in this stub; Unity writes a screenshot file.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("Application.CaptureScreenshot: " + filename);
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            CaptureScreenshot(filename);
        }

        // Unity 4: one handler, receiving every Debug.Log* message.
        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
        }

        // ---- levels (see LevelLoader) ----

        public static void LoadLevel(string name)
        {
            s_loadedLevelName = LevelLoader.Load(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            LevelLoader.Load(name, true);
        }

        /// <summary>
        /// Loads the level completely before returning in this stub, while Unity loads it in the
        /// background over later frames.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            LoadLevelAdditive(name);
            return new AsyncOperation();
        }

        internal static void Reset()
        {
            s_logCallback = null;
            s_loadedLevelName = "";
            isEditor = false;
        }
    }
}
