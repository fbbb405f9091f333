// Stand-in for the Java class android.provider.Settings.Secure: ANDROID_ID reads a device id made once per process.
using System;

namespace Java.android.provider.Settings
{
    public class Secure
    {
        public const string ANDROID_ID = "android_id";

        private static readonly string DeviceId = Guid.NewGuid().ToString("N").Substring(0, 16);

        public static string getString(string name) { return name == ANDROID_ID ? DeviceId : null; }
    }
}
