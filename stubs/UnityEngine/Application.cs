// Stand-in for UnityEngine.Application, Screen, SystemInfo, Input (no touches or keys unless the host
// injects them), PlayerPrefs and their enums. The host may set Application.platform (Android by default),
// Application.persistentDataPath (PlayerPrefs live there in PlayerPrefs.json), Screen.width/height,
// Input.touches, Input.mousePosition, and press keys/buttons for one frame with Input.Press.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ApplicationInstallMode { Unknown = 0, Store = 1, DeveloperBuild = 2, Adhoc = 3, Enterprise = 4, Editor = 5 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Mouse1 = 324 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string dataPath;
        private static LogCallback registered;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }


        public static string version { get; set; } = "1.0";
        public static string absoluteURL { get; set; } = string.Empty;

        public static string unityVersion { get { return "2017.4.0f1"; } }



        public static int targetFrameRate { get; set; } = -1;


        public static ApplicationInstallMode installMode { get; set; } = ApplicationInstallMode.Store;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;


        public static string systemLanguageName { get { return System.Globalization.CultureInfo.CurrentCulture.EnglishName; } }

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameClient");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }


        public static string streamingAssetsPath { get { return Path.Combine(Resources.Root, "..", "StreamingAssets"); } }

        public static event LogCallback logMessageReceived;

        [Obsolete("Use logMessageReceived")]
        public static void RegisterLogCallback(LogCallback handler) { registered = handler; }

        internal static void ClearLogHandlers()
        {
            logMessageReceived = null;
            registered = null;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            registered?.Invoke(condition, stackTrace, type);
        }

        /// <summary>
        /// Only logs the URL in this stub; Unity hands it to the system to open in a browser or
        /// another app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        /// <summary>
        /// Unlike Unity, which ends the player, this stub only logs and calls OnApplicationQuit on
        /// each awoken behaviour that is not destroyed, then returns without stopping anything.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            foreach (var b in EngineLoop.Behaviours.ToArray())
                if (!b.destroyed && b.awoken) EngineLoop.Call(b, "OnApplicationQuit", null, false);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 320;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// Always the whole screen in this stub, whereas Unity reports the area clear of notches
        /// and rounded corners on devices that have them.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }

        /// <summary>
        /// The fullscreen flag is ignored here; only the two sizes are stored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed text here whatever the host is, where Unity reports the operating system it runs
        /// on.
        /// </summary>
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Other; } }
        public static string deviceModel { get; set; } = "Headless Device";
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static Vector3 mousePosition { get; set; }


        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        public static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
            up.Add(key);
        }

        internal static void EndOfFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            EndOfFrame();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                var file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                    loadedFrom = file;
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Each setter writes the whole file at once in this stub, whereas Unity keeps changes
            // in memory until Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0); }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out var v) && (v is double || v is float || v is long) ? Convert.ToSingle(v) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
