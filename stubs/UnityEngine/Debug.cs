// Stand-in for UnityEngine.Debug: the engine's console, written to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("WARN ", message); }
        public static void LogWarning(object message, Object context) { Write("WARN ", message); }
        public static void LogError(object message) { Write("ERROR ", message); }
        public static void LogError(object message, Object context) { Write("ERROR ", message); }
        public static void LogException(Exception exception) { Write("EXCEPTION ", exception); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("WARN ", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("ERROR ", string.Format(format, args)); }

        private static readonly object Sync = new object();

        private static void Write(string level, object message)
        {
            lock (Sync)
            {
                Console.Out.WriteLine(level + (message == null ? "Null" : message.ToString()));
            }
        }
    }
}
