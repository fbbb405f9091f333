// Stand-in for UnityEngine.Debug: the engine's console, written to standard output; each line is
// also raised as Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Settable here, while in Unity this property is read-only.
        /// </summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) { Write(LogType.Log, "", message); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to highlight that object when the
        /// message is selected in the Console.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, "", message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "WARN ", message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, "WARN ", message); }
        public static void LogError(object message) { Write(LogType.Error, "ERROR ", message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, "ERROR ", message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, "EXCEPTION ", exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, "EXCEPTION ", exception); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, "", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, "WARN ", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, "ERROR ", string.Format(format, args)); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        private static readonly object Sync = new object();

        private static void Write(LogType type, string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Sync)
            {
                Console.Out.WriteLine(level + text);
            }
            string stack = message is Exception e ? e.StackTrace ?? "" : "";
            if (message is Exception ex) text = ex.GetType().Name + ": " + ex.Message;
            Application.RaiseLog(text, stack, type);
        }
    }
}
