// Stand-in for the mobile-services plugin's game service, push and native parts (UM_GameServiceManager,
// UM_NotificationController, GoogleCloudMessageService, GooglePlayManager/GooglePlayConnection, UM_ShareUtility,
// AndroidNativeUtility, IOSNativeUtility, WPNFeaturePreview): no game service connects, no push id is given,
// no Google token loads; notifications, mail, rating page and preloader do nothing.
using System;
using UnityEngine;

public enum UM_ConnectionState
{
    DISCONNECTED,
    CONNECTED
}

public class UM_Player
{
    public string Name { get; private set; }
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected = delegate { };

    public UM_ConnectionState ConnectionSate { get; private set; }

    public UM_Player player { get; private set; }

    /// <summary>
    /// In this stub Connect leaves the state DISCONNECTED and never raises OnPlayerConnected,
    /// whereas the plugin signs the player in to the platform's game service.
    /// </summary>
    public void Connect() { ConnectionSate = UM_ConnectionState.DISCONNECTED; }
}

public class UM_BaseResult
{
    public bool IsSucceeded { get; protected set; }
}

public class UM_PushRegistrationResult : UM_BaseResult
{
    public string deviceId { get; private set; }
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    public static event Action<UM_PushRegistrationResult> OnPushIdLoadResult = delegate { };

    private int LastNotificationId;

    /// <summary>
    /// Raises the result at once with IsSucceeded false and no deviceId here, where the plugin asks
    /// the platform's push service for an id.
    /// </summary>
    public void RetrieveDevicePushId() { OnPushIdLoadResult(new UM_PushRegistrationResult()); }

    public int ScheduleLocalNotification(string title, string message, int seconds) { return ++LastNotificationId; }

    public void CancelAllLocalNotifications() { }
}

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
    public void Init() { }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public static event Action<string> ActionOAuthTokenLoaded = delegate { };

    public void LoadToken() { ActionOAuthTokenLoaded(null); }
}

public class GooglePlayConnectionResult
{
    public int code;

    public bool IsSuccess { get { return code == 0; } }
}

public class GooglePlayConnection
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
}

public static class UM_ShareUtility
{
    public static void SendMail(string subject, string body, string recipients) { }
}

public static class AndroidNativeUtility
{
    public static void OpenAppRatingPage(string url) { }
}

public static class IOSNativeUtility
{
    public static void ShowPreloader() { }

    public static void HidePreloader() { }
}

public class WPNFeaturePreview : MonoBehaviour
{
}
