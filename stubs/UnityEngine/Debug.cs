// Stand-in for Unity: Debug.Log* (to standard output as "[log] ...", "[warning] ...", "[error] ...", and to the log callback).
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        [ThreadStatic] static bool s_inCallback;

        public static void Log(object message) { Write(LogType.Log, message, null); }
        /// <summary>
        /// The context object is dropped in this overload and in the other context overloads, since
        /// Write never receives it; in Unity it ties the log entry to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) {
                return;
            }
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception);
        }

        // The stand-in calls scripts by reflection: those frames are not the game's.
        static string WithoutReflectionFrames(string text)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (string line in text.Split('\n')) {
                string l = line.TrimEnd('\r');
                string t = l.TrimStart();
                if (t.StartsWith("at System.Reflection.") || t.StartsWith("at InvokeStub_")) {
                    continue;
                }
                if (sb.Length > 0) {
                    sb.Append('\n');
                }
                sb.Append(l);
            }
            return sb.ToString();
        }

        static void Write(LogType type, object message, Exception exception)
        {
            string text = message == null ? "Null" : message.ToString();
            string tag;
            switch (type) {
                case LogType.Log: tag = "[log] "; break;
                case LogType.Warning: tag = "[warning] "; break;
                default: tag = "[error] "; break;
            }
            if (exception != null) {
                System.Console.Out.WriteLine(tag + WithoutReflectionFrames(exception.ToString()));
            } else {
                System.Console.Out.WriteLine(tag + text);
            }

            Application.LogCallback callback = Application.s_logCallback;
            if (callback == null || s_inCallback) {
                return;
            }
            string stack = exception != null ? (exception.StackTrace ?? "")
                         : type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
            s_inCallback = true;
            try {
                callback(text, stack, type);
            } catch (Exception e) {
                System.Console.Out.WriteLine("[error] exception in the log callback: " + e);
            } finally {
                s_inCallback = false;
            }
        }
    }
}
