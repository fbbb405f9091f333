// Stand-in for the DisableLogging plug-in: a logger whose levels can be switched off; it writes
// through the UnityEngine stand-in's Debug, so to standard output.
namespace DisableLogging
{
    public static class Logger
    {
        public static bool enableLogInfo = true;
        public static bool enableLogWarning = true;
        public static bool enableLogError = true;

        public static void Log(object message)
        {
            if (enableLogInfo) UnityEngine.Debug.Log(message);
        }

        public static void Log(object message, params object[] args)
        {
            if (enableLogInfo) UnityEngine.Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            if (enableLogWarning) UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            if (enableLogError) UnityEngine.Debug.LogError(message);
        }
    }
}
