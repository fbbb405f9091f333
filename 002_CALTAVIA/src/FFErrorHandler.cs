/*
 * Forwards Unity error and exception logs to a remote error-reporting client, unless the user has
 * disabled analytics. Start picks the dev or live path, creates the client and subscribes to the
 * log stream. RavenLogHandler then sends every error but only the first exception. That first
 * exception also starts a coroutine that waits for pending sends and then quits the app.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using FFUnityRaven;

public class FFErrorHandler : MonoBehaviour
{
    public string SentryPathDev;
    public string SentryPathLive;
    public float TimeoutExitSeconds;

    private UnityRaven RavenClient;
    private Dictionary<string, string> RavenClientTags = new Dictionary<string, string>{};
    private bool IsShuttingDown = false;

    void Start()
    {
        if (!ClientPlatform.AnalyticsEnabled())
        {
            Debug.Log("Analytics disabled by the user. Removing error handler.");
            UnityEngine.Object.Destroy(this);
            return;
        }
        // Builds that are not app-store releases report to the dev path.
        string sentryPath = (!ClientPlatform.AppStoreRelease) ? SentryPathDev : SentryPathLive;
        UnityRaven.NewInstance(sentryPath);
        RavenClient = UnityRaven.instance;
        RavenClientTags = new Dictionary<string, string>{
            {"OS", SystemInfo.operatingSystem},
            {"Platform", Application.platform.ToString()},
            {"AppVersion", Application.version},
            {"UnityVersion", Application.unityVersion},
            {"InstallMode", Application.installMode.ToString()}
        };

        Application.logMessageReceived += RavenLogHandler;
    }

    public static string CalculateMD5Hash(string input)
    {
        // ASCII encoding turns non-ASCII characters into '?', so such inputs can share a hash. The
        // result is 32 uppercase hex characters.
        MD5 md5 = MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    public void RavenLogHandler(string condition, string stackTrace, LogType type)
    {
        if (RavenClient == null)
        {
            return;
        }
        switch (type)
        {
            case LogType.Exception:
                // Once set, the flag stays set, so in the editor, where the app does not quit,
                // later exceptions are no longer sent.
                if (IsShuttingDown)
                {
                    return;
                }
                IsShuttingDown = true;
                RavenClient.CaptureMessage(condition, type, RavenClientTags, stackTrace);
                StartCoroutine(WaitForRequestAndExit());
                break;
            case LogType.Error:
                RavenClient.CaptureMessage(condition, type, RavenClientTags, stackTrace);
                break;
            // Warnings, asserts and plain logs are not sent.
            default:
                break;
        }
    }

    [ContextMenu("Crash Error")]
    void TestCrashError()
    {
        Debug.Log(UnityRaven.RemoveDuplicates("lel\nlel\nLul\nLul\nLal"));
    }

    IEnumerator WaitForRequestAndExit()
    {
        float timeOutAt = Time.time + TimeoutExitSeconds;
        if (UIViewManager.Instance != null && !Application.isEditor)
        {
            UIViewManager.Instance.StartBusy();
        }
        // Polls once per frame until no sends are in flight or TimeoutExitSeconds have passed,
        // whichever comes first.
        while (RavenClient.CurrentRequestCount > 0)
        {
            if (Time.time > timeOutAt)
            {
                break;
            }
            yield return null;
        }
        if (!Application.isEditor)
        {
            Application.Quit();
        }
    }
}
