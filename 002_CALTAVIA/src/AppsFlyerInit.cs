/*
 * Marks AppsFlyer tracking ready once this component starts; TrackEvent drops any event sent
 * before then.
 */
using UnityEngine;

public class AppsFlyerInit : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Start()
    {
        Initialized = true;
    }

    public static void TrackEvent(string eventName)
    {
        if (Initialized)
            AppsFlyer.trackEvent(eventName, string.Empty);
    }
}
