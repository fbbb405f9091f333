/*
 * Connects the game to Android device services through a single Unity component: in-app billing,
 * push and local notifications, the platform game service, PlayerPrefs storage, locale and screen
 * orientation. Start subscribes to the plugin callbacks first, then connects the game service and
 * starts a coroutine that retries the billing connection with growing waits. A purchase goes from
 * Purchase to the billing plugin and returns through OnPurchaseFlowFinishedAction, which hands
 * receipts to GoogleReceiptManager and raises OnPurchaseFinished. Most state is static, so the
 * rest of the game reads it without holding this component, but it is only filled once Start has
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using GameAnalyticsSDK;
using I2.Loc;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class ClientPlatform : MonoBehaviour
{
    /// <summary>
    /// Set in Start: true only when the installer package is the Play Store, or when the
    /// pretendAppStoreRelease preference is 1.
    /// </summary>
    public static bool AppStoreRelease;
    /// <summary>
    /// Both receipt managers are taken from components on this same GameObject in Start and stay
    /// null until then.
    /// </summary>
    public static AppleReceiptManager AppleReceiptManager;
    public static GoogleReceiptManager GoogleReceiptManager;
    /// <summary>
    /// 24 × 60 × 60 seconds.
    /// </summary>
    public const int DayInSeconds = 86400;
    /// <summary>
    /// Start reads this preference through the literal string rather than this constant, so
    /// changing the value here does not change what Start reads.
    /// </summary>
    public const string KeyPushEnabled = "notifications_on";
    public const string KeyPushOperations = "notify_operations_on";
    public const string ANDROID_GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";
    public GameObject AnalyticsPrefab;
    private GameObject UIRoot;
    public const string PushDeviceType = "google";
    /// <summary>
    /// Set to true only when a push id loads successfully; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool HasNotifications;
    public string PushDeviceToken;
    /// <summary>
    /// Cache for CountryCode; null means the locale has not been queried yet.
    /// </summary>
    private static string _CountryCode;
    /// <summary>
    /// True while an Init call is waiting for OnBillingConnectFinishedAction; the retry coroutine
    /// polls it.
    /// </summary>
    private bool PurchaseServiceConnecting;
    /// <summary>
    /// Keys are lowercase two-letter ISO 3166-1 codes, filled by the static constructor.
    /// </summary>
    public static Dictionary<string, string> NativeCountryNames;

    public static event OnPurchaseFinishedHandler OnPurchaseFinished;

    public static event OnStorageEntryChangedHandler OnStorageEntryChanged;

    public static event Action OnScreenOrientationChanged;

    private static RuntimeConfig _RuntimeConfig;

    /// <summary>
    /// Starts at the enum's default value, so the first frame whose orientation differs from that
    /// default raises OnScreenOrientationChanged once.
    /// </summary>
    private ScreenOrientation LastOrientation;

    /// <summary>
    /// The build's settings, read once from the RuntimeConfig file under Resources.
    /// </summary>
    public static RuntimeConfig RuntimeConfig
    {
        get
        {
            // Lazy load on first access. If the asset is missing, Resources.Load returns null and
            // reading .text throws.
            if (_RuntimeConfig == null)
                _RuntimeConfig = JsonConvert.DeserializeObject<RuntimeConfig>(Resources.Load<TextAsset>("RuntimeConfig").text);
            return _RuntimeConfig;
        }
    }

    public static string CurrentGameId => RuntimeConfig.GameId;

    /// <summary>
    /// When there is no GameApi instance or no terms yet, a fresh TermsData is asked instead, so
    /// the result is whatever a default instance reports.
    /// </summary>
    public static bool AnalyticsEnabled() => (GameApi.Instance != null && GameApi.Instance.Terms != null ? GameApi.Instance.Terms : new TermsData()).IsAccepted(TermsData.TermsType.Analytics);

    /// <summary>
    /// A POST of the body to the publisher's web service; the path is appended to its base URL.
    /// </summary>
    public static UnityWebRequest CreateReportRequest(string body, string path, string contentType)
    {
        // The request is returned unsent; the caller sends it and owns its lifetime. The body is
        // encoded as UTF-8 bytes.
        UnityWebRequest request = new UnityWebRequest(RuntimeConfig.GarnetecConnect.BaseUrl + path, "POST");
        request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(body));
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", contentType);
        return request;
    }

    private void Update()
    {
        // Polled every frame because nothing here subscribes to an orientation callback; the event
        // fires once per change.
        if (Screen.orientation != LastOrientation)
        {
            LastOrientation = Screen.orientation;
            if (OnScreenOrientationChanged != null)
                OnScreenOrientationChanged();
        }
    }

    public static string CountryCode
    {
        get
        {
            // The first read queries java.util.Locale.getDefault() through the Android JNI bridge
            // and caches the region code. Later reads return the cached value even if the device
            // locale changes.
            if (_CountryCode == null)
            {
                using (var javaClass = new AndroidJavaClass("java.util.Locale"))
                {
                    using (var aobj = javaClass.CallStatic<AndroidJavaObject>("getDefault"))
                    {
                        ClientPlatform._CountryCode = aobj.Call<string>("getCountry");
                        // Calls getCountry a second time only for the log line.
                        Debug.Log("android country = " + aobj.Call<string>("getCountry"));
                    }
                }
            }

            return _CountryCode;
        }
    }

    private void Start()
    {
        Debug.Log("SystemInfo.operatingSystem " + SystemInfo.operatingSystem);
        AppleReceiptManager = GetComponent<AppleReceiptManager>();
        GoogleReceiptManager = GetComponent<GoogleReceiptManager>();
        // FF_isTestFlightUrl is true for any installer other than the Play Store, including a null
        // installer when the JNI lookup throws. In that case AppStoreRelease becomes false.
        ClientPlatform.AppStoreRelease = !ClientPlatform.FF_isTestFlightUrl();
        // A stored preference of 1 forces release mode, so the analytics prefab is created even on
        // side-loaded builds.
        if (PlayerPrefs.GetInt("pretendAppStoreRelease", 0) == 1)
        {
            Debug.Log("override AppStoreRelease to TRUE");
            ClientPlatform.AppStoreRelease = true;
        }

        if (ClientPlatform.AppStoreRelease)
            UnityEngine.Object.Instantiate(this.AnalyticsPrefab);
        
        // Turns off info, error and warning output of the DisableLogging logger for the rest of
        // the session.
        DisableLogging.Logger.enableLogInfo = false;
        DisableLogging.Logger.enableLogError = false;
        DisableLogging.Logger.enableLogWarning = false;
        // Every subscription is attached before Connect and the billing coroutine start below, so
        // no result callback can arrive before its handler exists.
        LoginComplete.OnEvent += OnLoginCompleteEvent;
        SA_Singleton<GoogleCloudMessageService>.Instance.Init();
        UM_NotificationController.OnPushIdLoadResult += obj =>
        {
            DisableLogging.Logger.Log("ClientPlatform.OnPushIdLoaded " + obj.IsSucceeded);
            if (obj.IsSucceeded)
            {
                this.HasNotifications = true;
                this.PushDeviceToken = obj.deviceId;
                // The last two arguments are true when the stored flag is anything other than 1. A
                // missing key reads as the default 1, so on a fresh install both pass false.
                GameApi.Instance.RegisterServerNotifications("google", obj.deviceId, ClientPlatform.StorageGet("notifications_on", 1) != 1,
                    ClientPlatform.StorageGet("notify_operations_on", 1) != 1);
            }
            else
            {
                // On failure the third argument is always true and obj.deviceId is passed as the
                // plugin supplied it.
                GameApi.Instance.RegisterServerNotifications("google", obj.deviceId, true,
                    ClientPlatform.StorageGet("notify_operations_on", 1) != 1);
            }
        };
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        UM_GameServiceManager.OnPlayerConnected += (Action) (() => DisableLogging.Logger.Log("Connected with platform game service!"));
        GooglePlayConnection.ActionConnectionResultReceived +=
            (Action<GooglePlayConnectionResult>) (obj => Debug.Log("PlayConnection: " + obj.IsSuccess + ", connection code: " + obj.code));
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
        SA_Singleton<UM_GameServiceManager>.instance.Connect();
        // The coroutine runs on this component and stops if the GameObject is destroyed.
        this.StartCoroutine(this.ConnectPurchaseService());
    }
    
    /// <summary>
    /// Counts every Init call across the session and drives the retry wait in
    /// ConnectPurchaseService.
    /// </summary>
    public static int PurchaseServiceConnectionAttempts { get; private set; }

    public static string PurchaseServiceConnectionLastError { get; private set; }

    /// <summary>
    /// Reads the plugin's IsInited flag, so it reflects the plugin's state rather than anything
    /// stored here.
    /// </summary>
    public static bool PurchaseServiceConnected => SA_Singleton<UM_InAppPurchaseManager>.instance.IsInited;

    /// <summary>
    /// Repeats until the plugin reports itself inited. Each pass calls Init, waits in 0.1-second
    /// steps until OnBillingConnectFinishedAction clears PurchaseServiceConnecting, and on failure
    /// waits 2^attempts seconds, capped at 64. Attempt 1 waits 2 s, attempt 3 waits 8 s, and
    /// attempt 6 and later wait 64 s. If the callback never arrives, the inner wait never ends.
    /// </summary>
    public IEnumerator ConnectPurchaseService()
    {
        while (!ClientPlatform.PurchaseServiceConnected)
        {
            PurchaseServiceConnectionAttempts++;

            Debug.Log("Initializing IAP Attempt:" + PurchaseServiceConnectionAttempts);
            PurchaseServiceConnecting = true;
            SA_Singleton<UM_InAppPurchaseManager>.instance.Init();

            while (PurchaseServiceConnecting)
                yield return new WaitForSeconds(0.1f);
            
            if (!PurchaseServiceConnected)
                yield return new WaitForSeconds(Mathf.Min(Mathf.Pow(2, PurchaseServiceConnectionAttempts), 64));
        }
    }

    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        if (result.isSuccess)
        {
            Debug.Log("IAP connected!");
            // After a success the handler unsubscribes, so later billing connection results no
            // longer reach this class.
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
            ClientPlatform.PurchaseServiceConnectionLastError = null;
        }
        else
        {
            Debug.Log("IAP failed to connect: " + result.message);
            ClientPlatform.PurchaseServiceConnectionLastError = result.message;
            // The attempt number is put into the event text, so each failure is reported
            // separately, for example "IosPurchaseInitError:3# <message>".
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "IosPurchaseInitError:" + PurchaseServiceConnectionAttempts + "# " + result.message);
        }

        // Cleared on both paths, so the coroutine's inner wait always ends once a result arrives.
        PurchaseServiceConnecting = false;
    }

    /// <summary>
    /// Floors both sides and keeps fullscreen. A multiplier of 0.5 on 1080×1920 gives 540×960.
    /// </summary>
    private void ReduceResolution(float multiplier)
    {
        Screen.SetResolution(Mathf.FloorToInt(Screen.width * multiplier), Mathf.FloorToInt(Screen.height * multiplier), true);
    }

    /// <summary>
    /// Only the "de" language code gets de-DE; every other language uses en-US. The false argument
    /// ignores the user's own number and date overrides, and only the calling thread's culture
    /// changes.
    /// </summary>
    private void SetupCultureInfo()
    {
        DisableLogging.Logger.Log("Setting up culture for: " + LocalizationManager.CurrentLanguageCode, Color.yellow);
        if (LocalizationManager.CurrentLanguageCode == "de")
        {
            var culture = new CultureInfo("de-DE", false);
            Thread.CurrentThread.CurrentCulture = culture;
        }
        else
        {
            var culture = new CultureInfo("en-US", false);
            Thread.CurrentThread.CurrentCulture = culture;
        }

        DisableLogging.Logger.Log("Current encoding: " + System.Text.Encoding.Default.EncodingName);
    }

    private void OnLoginCompleteEvent(LoginComplete data)
    {
        // Runs on every LoginComplete, so the culture follows the language current at that moment.
        this.SetupCultureInfo();
        SA_Singleton<UM_NotificationController>.instance.RetrieveDevicePushId();
        // Clearing all local notifications before scheduling keeps repeated logins from stacking
        // duplicate reminders.
        SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();
        // 259200 seconds is 3 × DayInSeconds, so the first reminder fires three days after login.
        ClientPlatform.CreateNotification(string.Empty, GarnetecLocalization.GetFormattedValue("notification.reminderOne"), 259200);
        // 604800 seconds is 7 × DayInSeconds, so the second reminder fires one week after login.
        ClientPlatform.CreateNotification(string.Empty, GarnetecLocalization.GetFormattedValue("notification.reminderTwo"), 604800);
    }

    /// <summary>
    /// Returns an empty string unless the game service is connected, so callers never see a null
    /// name from this method.
    /// </summary>
    public static string GetGameServiceName() => SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED
        ? SA_Singleton<UM_GameServiceManager>.instance.player.Name
        : string.Empty;

    public static void CreateNotification(string title, string message, int waitSeconds) => SA_Singleton<UM_NotificationController>.instance
        .ScheduleLocalNotification(title, message, waitSeconds);

    public static void ClearNotifications() => SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();

    public static void Purchase(string productId)
    {
        // The startPurchase client event is sent even when purchasing is unavailable and the
        // method returns without opening the store.
        GameApi.Instance.ClientEvent("startPurchase", new KeyValuePair<string, string>("productId", productId));
        if (!SA_Singleton<UM_InAppPurchaseManager>.instance.IsPurchasingAvailable)
            return;
        
        // The preloader shown here is hidden again in OnPurchaseFlowFinishedAction, which runs
        // only if the plugin finishes a purchase flow.
        IOSNativeUtility.ShowPreloader();
        SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(productId);
    }

    /// <summary>
    /// Grants the product through the server's FakeIap request and, once the watched request
    /// finishes, always reports success, whatever value the callback receives.
    /// </summary>
    public static void PurchaseDebug(string productId)
    {
        UIViewManager.Instance.WatchRequest(GameApi.Instance.FakeIap(productId)).OnFinished += success =>
        {
            UIViewManager.Instance.ShowNotification("Debug purchase successful");
            if (ClientPlatform.OnPurchaseFinished == null)
                return;
            ClientPlatform.OnPurchaseFinished(true);
        };
    }

    /// <summary>
    /// Lets GoogleReceiptManager process stored receipts once the main UI exists. It does nothing
    /// before Start has assigned the manager or when the component is absent.
    /// </summary>
    public static void MainUIReady()
    {
        if (ClientPlatform.GoogleReceiptManager == null)
            return;
        ClientPlatform.GoogleReceiptManager.ProcessReceipts();
    }

    /// <summary>
    /// Only a successful result in the PURCHASED state reaches the receipt manager. CANCELED shows
    /// the purchase error text without an analytics event, and every other combination, including
    /// success in another state, also logs an error event. OnPurchaseFinished receives
    /// obj.isSuccess whichever branch ran, and the preloader is hidden last in all cases.
    /// </summary>
    private static void OnPurchaseFlowFinishedAction(UM_PurchaseResult obj)
    {
        if (obj.isSuccess && obj.Google_PurchaseInfo.state == GooglePurchaseState.PURCHASED)
            ClientPlatform.GoogleReceiptManager.HandleReceipt(obj);
        else if (obj.Google_PurchaseInfo.state == GooglePurchaseState.CANCELED)
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.purchase_error"));
        else
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "GooglePurchaseError: iap_error");
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.purchase_error"));
        }

        if (ClientPlatform.OnPurchaseFinished != null)
            ClientPlatform.OnPurchaseFinished(obj.isSuccess);
        IOSNativeUtility.HidePreloader();
    }

    public static void InvokeRateApp() => AndroidNativeUtility.OpenAppRatingPage(
        "market://details?id=" + "com.Garnetec.MafiaEmpire");

    /// <summary>
    /// Saves to disk on every call. Only this int overload raises OnStorageEntryChanged, and the
    /// bool overload reaches it through this method.
    /// </summary>
    public static void StorageSet(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        if (ClientPlatform.OnStorageEntryChanged == null)
            return;
        ClientPlatform.OnStorageEntryChanged(key, value);
    }

    public static void StorageSet(string key, string value)
    {
        // A null value deletes the key, so StorageGetString then returns its default value.
        if (value == null)
            PlayerPrefs.DeleteKey(key);
        else
            PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static void StorageSetLong(string key, long value)
    {
        // Stored as hexadecimal text because PlayerPrefs has no 64-bit integer type. 255 is stored
        // as "FF", and -1 as "FFFFFFFFFFFFFFFF".
        PlayerPrefs.SetString(key, value.ToString("X"));
        PlayerPrefs.Save();
    }

    public static void StorageSet(string key, bool value) => StorageSet(key, value ? 1 : 0);

    /// <summary>
    /// Only a stored 1 counts as true; a missing key reads as 0.
    /// </summary>
    public static bool StorageGetBool(string key) => StorageGet(key, 0) == 1;

    public static bool StorageHasKey(string key) => PlayerPrefs.HasKey(key);

    /// <summary>
    /// True when the safe area is smaller than the screen in either dimension. A 1080×2340 screen
    /// with a 2250-pixel safe height returns true.
    /// </summary>
    public static bool DeviceHasNotch() => Screen.safeArea.height < Screen.height || Screen.safeArea.width < Screen.width;

    /// <summary>
    /// A missing key returns defaultValue, which is -1 when none is given.
    /// </summary>
    public static int StorageGet(string key, int defaultValue = -1) => PlayerPrefs.GetInt(key, defaultValue);

    public static long StorageGetLong(string key, long defaultValue = -1)
    {
        var str = PlayerPrefs.GetString(key);
        // Missing keys read as an empty string and return the default. The hex parse gives a
        // 16-digit value back as its two's-complement long, so "FFFFFFFFFFFFFFFF" becomes -1. Text
        // that is not hex throws FormatException.
        return string.IsNullOrEmpty(str) ? defaultValue : long.Parse(str, NumberStyles.HexNumber);
    }

    public static string StorageGetString(string key, string defaultValue = null) => PlayerPrefs.GetString(key, defaultValue);

    /// <summary>
    /// Joins the keys with colons, so ("shop", "open") builds "shop:open"; an empty list leaves the
    /// string empty.
    /// </summary>
    public static void AddTrackEvent(params string[] keys)
    {
        var str = "";
        foreach (var key in keys)
        {
            if (str != "")
                str += ":";
            str += key;
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Reports appFocus only when the app gains focus while the GameApi connection is
        // CONNECTED. Losing focus is never reported.
        if (!hasFocus || GameApi.Instance == null || GameApi.Instance.ConnectionStatus !=
            GameApi.ConnectionStatusType.CONNECTED)
            return;
        
        GameApi.Instance.ClientEvent("appFocus");
    }

    public static void AddTrackEvent(string key, float? value)
    {
    }

    /// <summary>
    /// Asks the Android PackageManager which package installed this app. Any JNI failure is logged
    /// and leaves the result null, and the using blocks release each Java reference.
    /// </summary>
    private static string FF_getAndroidInstallerPackageName()
    {
        string str = null;
        try
        {
            using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject androidJavaObject1 = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject androidJavaObject2 = androidJavaObject1.Call<AndroidJavaObject>("getPackageManager"))
                    {
                        str = androidJavaObject2.Call<string>("getInstallerPackageName", "com.Garnetec.MafiaEmpire");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        Debug.Log("FF_getAndroidInstallerPackageName:" + str);
        return str;
    }

    /// <summary>
    /// Both this method and FF_isTestFlightUrl return true for any installer other than the Play
    /// Store package, including null.
    /// </summary>
    public static bool FF_isTestFlight() => ClientPlatform.FF_getAndroidInstallerPackageName() != "com.android.vending";

    public static bool FF_isTestFlightUrl() => ClientPlatform.FF_getAndroidInstallerPackageName() != "com.android.vending";

    [ContextMenu("Show Login Select")]
    public void ShowModalTest() => UISelectLoginProvider.Show();

    /// <summary>
    /// Runs once before the first use of any static member and fills the country table. Names are
    /// the native-language form where an entry has one, and English otherwise.
    /// </summary>
    static ClientPlatform()
    {
        NativeCountryNames = new Dictionary<string, string>
        {
            { "af", "افغانستان" },
            { "ax", "Åland Islands" },
            { "al", "Shqipëri" },
            { "dz", "الجزائر" },
            { "as", "American Samoa" },
            { "ad", "Andorra" },
            { "ao", "Angola" },
            { "ai", "Anguilla" },
            { "aq", "Antarctica" },
            { "ag", "Antigua and Barbuda" },
            { "ar", "Argentina" },
            { "am", "Հայաստան" },
            { "aw", "Aruba" },
            { "au", "Australia" },
            { "at", "Österreich" },
            { "az", "Azərbaycan" },
            { "bs", "Bahamas" },
            { "bh", "البحرين" },
            { "bd", "বাংলাদেশ" },
            { "bb", "Barbados" },
            { "by", "Беларусь" },
            { "be", "Belgique" },
            { "bz", "Belize" },
            { "bj", "Benin" },
            { "bm", "Bermuda" },
            { "bt", "Bhutan" },
            { "bo", "Bolivia" },
            { "bq", "Bonaire, Sint Eustatius and Saba" },
            { "ba", "Bosna i Hercegovina" },
            { "bw", "Botswana" },
            { "bv", "Bouvet Island" },
            { "br", "Brasil" },
            { "io", "British Indian Ocean Territory" },
            { "bn", "Brunei Darussalam" },
            { "bg", "България" },
            { "bf", "Burkina Faso" },
            { "bi", "Burundi" },
            { "kh", "កម្ពុជា" },
            { "cm", "Cameroon" },
            { "ca", "Canada" },
            { "cv", "Cabo Verde" },
            { "ky", "Cayman Islands" },
            { "cf", "Central African Republic" },
            { "td", "Chad" },
            { "cl", "Chile" },
            { "cn", "རྒྱ་ནག" },
            { "cx", "Christmas Island" },
            { "cc", "Cocos (Keeling) Islands" },
            { "co", "Colombia" },
            { "km", "Comoros" },
            { "cg", "Congo" },
            { "cd", "Congo (Democratic Republic of the)" },
            { "ck", "Cook Islands" },
            { "cr", "Costa Rica" },
            { "ci", "Côte d'Ivoire" },
            { "hr", "Hrvatska" },
            { "cu", "Cuba" },
            { "cw", "Curaçao" },
            { "cy", "Cyprus" },
            { "cz", "Česká republika" },
            { "dk", "Danmark" },
            { "dj", "Djibouti" },
            { "dm", "Dominica" },
            { "do", "República Dominicana" },
            { "ec", "Ecuador" },
            { "eg", "مصر" },
            { "sv", "El Salvador" },
            { "gq", "Equatorial Guinea" },
            { "er", "Eritrea" },
            { "ee", "Eesti" },
            { "et", "ኢትዮጵያ" },
            { "fk", "Falkland Islands (Malvinas)" },
            { "fo", "Føroyar" },
            { "fj", "Fiji" },
            { "fi", "Suomi" },
            { "fr", "France" },
            { "gf", "French Guiana" },
            { "pf", "French Polynesia" },
            { "tf", "French Southern Territories" },
            { "ga", "Gabon" },
            { "gm", "Gambia" },
            { "ge", "საქართველო" },
            { "de", "Deutschland" },
            { "gh", "Ghana" },
            { "gi", "Gibraltar" },
            { "gr", "Ελλάδα" },
            { "gl", "Kalaallit Nunaat" },
            { "gd", "Grenada" },
            { "gp", "Guadeloupe" },
            { "gu", "Guam" },
            { "gt", "Guatemala" },
            { "gg", "Guernsey" },
            { "gn", "Guinea" },
            { "gw", "Guinea-Bissau" },
            { "gy", "Guyana" },
            { "ht", "Haiti" },
            { "hm", "Heard Island and McDonald Islands" },
            { "va", "Holy See" },
            { "hn", "Honduras" },
            { "hk", "中国香港特别行政区" },
            { "hu", "Magyarország" },
            { "is", "Ísland" },
            { "in", "भारत" },
            { "id", "Indonesia" },
            { "ir", "ایران" },
            { "iq", "العراق" },
            { "ie", "Éire" },
            { "im", "Isle of Man" },
            { "il", "ישראל" },
            { "it", "Italia" },
            { "jm", "Jamaica" },
            { "jp", "日本" },
            { "je", "Jersey" },
            { "jo", "الأردن" },
            { "kz", "Kazakhstan" },
            { "ke", "Kenya" },
            { "ki", "Kiribati" },
            { "kp", "Korea (Democratic People's Republic of)" },
            { "kr", "대한민국" },
            { "kw", "الكويت" },
            { "kg", "Kyrgyzstan" },
            { "la", "ລາວ" },
            { "lv", "Latvija" },
            { "lb", "لبنان" },
            { "ls", "Lesotho" },
            { "lr", "Liberia" },
            { "ly", "ليبيا" },
            { "li", "Liechtenstein" },
            { "lt", "Lietuva" },
            { "lu", "Luxemburg" },
            { "mo", "中国澳门特别行政区" },
            { "mk", "Македонија" },
            { "mg", "Madagascar" },
            { "mw", "Malawi" },
            { "my", "Malaysia" },
            { "mv", "Maldives" },
            { "ml", "Mali" },
            { "mt", "Malta" },
            { "mh", "Marshall Islands" },
            { "mq", "Martinique" },
            { "mr", "Mauritania" },
            { "mu", "Mauritius" },
            { "yt", "Mayotte" },
            { "mx", "México" },
            { "fm", "Micronesia (Federated States of)" },
            { "md", "Moldova (Republic of)" },
            { "mc", "Monaco" },
            { "mn", "Mongolia" },
            { "me", "Црна Гора" },
            { "ms", "Montserrat" },
            { "ma", "المغرب" },
            { "mz", "Mozambique" },
            { "mm", "Myanmar" },
            { "na", "Namibia" },
            { "nr", "Nauru" },
            { "np", "नेपाल" },
            { "nl", "Nederland" },
            { "nc", "New Caledonia" },
            { "nz", "New Zealand" },
            { "ni", "Nicaragua" },
            { "ne", "Niger" },
            { "ng", "Najeriya" },
            { "nu", "Niue" },
            { "nf", "Norfolk Island" },
            { "mp", "Northern Mariana Islands" },
            { "no", "Norge" },
            { "om", "عُمان" },
            { "pk", "پاکستان" },
            { "pw", "Palau" },
            { "ps", "Palestine, State of" },
            { "pa", "Panamá" },
            { "pg", "Papua New Guinea" },
            { "py", "Paraguay" },
            { "pe", "Perú" },
            { "ph", "Pilipinas" },
            { "pn", "Pitcairn" },
            { "pl", "Polska" },
            { "pt", "Portugal" },
            { "pr", "Puerto Rico" },
            { "qa", "قطر" },
            { "re", "Réunion" },
            { "ro", "România" },
            { "ru", "Россия" },
            { "rw", "Rwanda" },
            { "bl", "Saint Barthélemy" },
            { "sh", "Saint Helena, Ascension and Tristan da Cunha" },
            { "kn", "Saint Kitts and Nevis" },
            { "lc", "Saint Lucia" },
            { "mf", "Saint Martin (French part)" },
            { "pm", "Saint Pierre and Miquelon" },
            { "vc", "Saint Vincent and the Grenadines" },
            { "ws", "Samoa" },
            { "sm", "San Marino" },
            { "st", "Sao Tome and Principe" },
            { "sa", "المملكة العربية السعودية" },
            { "sn", "Senegal" },
            { "rs", "Србија" },
            { "sc", "Seychelles" },
            { "sl", "Sierra Leone" },
            { "sg", "新加坡" },
            { "sx", "Sint Maarten (Dutch part)" },
            { "sk", "Slovensko" },
            { "si", "Slovenija" },
            { "sb", "Solomon Islands" },
            { "so", "Somalia" },
            { "za", "South Africa" },
            { "gs", "South Georgia and the South Sandwich Islands" },
            { "ss", "South Sudan" },
            { "es", "Espanya" },
            { "lk", "ශ්\u200Dරී ලංකාව" },
            { "sd", "Sudan" },
            { "sr", "Suriname" },
            { "sj", "Svalbard and Jan Mayen" },
            { "sz", "Swaziland" },
            { "se", "Sverige" },
            { "ch", "Svizra" },
            { "sy", "سوريا" },
            { "tw", "台湾" },
            { "tj", "Тоҷикистон" },
            { "tz", "Tanzania, United Republic of" },
            { "th", "ไทย" },
            { "tl", "Timor-Leste" },
            { "tg", "Togo" },
            { "tk", "Tokelau" },
            { "to", "Tonga" },
            { "tt", "Trinidad and Tobago" },
            { "tn", "تونس" },
            { "tr", "Türkiye" },
            { "tm", "Turkmenistan" },
            { "tc", "Turks and Caicos Islands" },
            { "tv", "Tuvalu" },
            { "ug", "Uganda" },
            { "ua", "Україна" },
            { "ae", "الإمارات العربية المتحدة" },
            { "gb", "United Kingdom" },
            { "us", "United States" },
            { "um", "United States Minor Outlying Islands" },
            { "uy", "Uruguay" },
            { "uz", "Oʻzbekiston" },
            { "vu", "Vanuatu" },
            { "ve", "Venezuela" },
            { "vn", "Việt Nam" },
            { "vg", "Virgin Islands (British)" },
            { "vi", "Virgin Islands (U.S.)" },
            { "wf", "Wallis and Futuna" },
            { "eh", "Western Sahara" },
            { "ye", "اليمن" },
            { "zm", "Zambia" },
            { "zw", "Zimbabwe" }
        };
    }

    /// <summary>
    /// Raised with true for a debug purchase, and with the plugin's isSuccess flag after a real
    /// purchase flow.
    /// </summary>
    public delegate void OnPurchaseFinishedHandler(bool success);

    /// <summary>
    /// Raised only by the int and bool StorageSet overloads, after the value has been saved.
    /// </summary>
    public delegate void OnStorageEntryChangedHandler(string key, int value);
}
