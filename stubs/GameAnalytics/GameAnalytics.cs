// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): events are accepted and sent nowhere.
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Warning,
        Error
    }

    public static class GameAnalytics
    {
        public static void NewErrorEvent(GAErrorSeverity severity, string message) { }

        public static void NewDesignEvent(string eventName, float eventValue) { }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) { }
    }
}
