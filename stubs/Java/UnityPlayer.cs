// Stand-in for the Java classes com.unity3d.player.UnityPlayer (the game's activity, and UnitySendMessage,
// which hands a message to a GameObject by name on a later frame), android.app.Activity and its
// PackageManager (the app was not installed from a store: no installer package). Messages still queued when
// the engine was reset are dropped.
using System.Collections.Generic;
using UnityEngine;

namespace Java.com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();

        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            if (UnitySendMessageQueue.Runner == null)
            {
                UnitySendMessageQueue.Pending.Clear();
                UnitySendMessageQueue.Runner = new GameObject("UnitySendMessageQueue").AddComponent<UnitySendMessageQueue>();
                Object.DontDestroyOnLoad(UnitySendMessageQueue.Runner.gameObject);
            }
            UnitySendMessageQueue.Pending.Enqueue(new[] { gameObject, methodName, message });
        }
    }

    public class UnitySendMessageQueue : MonoBehaviour
    {
        internal static readonly Queue<string[]> Pending = new Queue<string[]>();
        internal static UnitySendMessageQueue Runner;

        private void Update()
        {
            for (int count = Pending.Count; count > 0; count--)
            {
                var message = Pending.Dequeue();
                var target = GameObject.Find(message[0]);
                if (target == null) Debug.LogWarning("UnitySendMessage: object " + message[0] + " not found");
                else target.SendMessage(message[1], message[2]);
            }
        }
    }
}

namespace Java.android.app
{
    public class Activity
    {
        public content.pm.PackageManager getPackageManager() { return new content.pm.PackageManager(); }
    }
}

namespace Java.android.content.pm
{
    public class PackageManager
    {
        public string getInstallerPackageName(string packageName) { return null; }
    }
}
