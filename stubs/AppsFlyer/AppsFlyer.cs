// Stand-in for the AppsFlyer attribution SDK: calls are accepted and sent nowhere.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { }

    public static void trackEvent(string eventName, string eventValue) { }

    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams) { }
}
