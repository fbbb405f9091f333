// Stand-in for the Java class com.google.android.gms.ads.identifier.AdvertisingIdClient: the user has limited
// ad tracking, so the id is the all-zero one Android gives then.
namespace Java.com.google.android.gms.ads.identifier
{
    public class AdvertisingIdClient
    {
        public static Info getAdvertisingIdInfo(object context) { return new Info(); }

        public class Info
        {
            public string getId() { return "00000000-0000-0000-0000-000000000000"; }

            public bool isLimitAdTrackingEnabled() { return true; }
        }
    }
}
