// Stand-in for the studio's error-reporting client FFUnityRaven.UnityRaven: reports are dropped, nothing is
// recorded or sent, so no request is ever pending.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FFUnityRaven
{
    public class UnityRaven
    {
        public static UnityRaven instance { get; private set; }

        public static void NewInstance(string dsn) { instance = new UnityRaven(); }

        public int CurrentRequestCount { get { return 0; } }

        public void CaptureMessage(string message, LogType logType, Dictionary<string, string> tags, string stackTrace) { }

        public static string RemoveDuplicates(string text) { return string.Join("\n", text.Split('\n').Distinct()); }
    }
}
