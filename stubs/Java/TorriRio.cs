// Stand-in for the Java class com.garnetec_plugins.push.TorriRio, the publisher's Android plug-in behind
// 003_part/src/TorriRio_*.cs. Answers go through UnitySendMessage to the target "<object>.<method>.<id>" as
// "<id>:0<1 success|0 failure>:<payload>": Google Play services unavailable, sign-in failed, no products,
// purchases cancelled, nothing owned; notifications and the store review do nothing.
using System.Collections.Generic;
using Newtonsoft.Json;
using Java.com.unity3d.player;

namespace Java.com.garnetec_plugins.push
{
    public class TorriRio
    {
        private static string TestSku;
        private static object[] TestSkuDetails;
        private static readonly List<object[]> Owned = new List<object[]>();
        private static int Purchases;

        /// <summary>
        /// Test hook, for tests only: from now on Google Play services are available, the store sells skuId
        /// (asked through querySkuDetails) and buySku of it is paid; the purchase stays owned until consumed.
        /// A null skuId turns the store back to unpaid. Call it before TorriRio.Init.
        /// </summary>
        public static void TestCompletePurchase(string skuId, string displayPrice, long priceMicros, string currency)
        {
            TestSku = skuId;
            TestSkuDetails = new object[] { displayPrice, priceMicros, currency };
            Owned.Clear();
        }

        public static void init(object activity, string channelTitle, string channelDescription) { }

        public static void register(object activity, string senderId, string callback) { Answer(callback, true, ""); }

        public static void checkGooglePlayServices(object activity, string callback)
        {
            Answer(callback, TestSku != null, TestSku != null ? "available" : "SERVICE_MISSING");
        }

        public static void signInGooglePlayServices(object activity, string callback) { Answer(callback, false, "SIGN_IN_FAILED"); }

        public static void signOutGooglePlayServices(object activity, string callback) { Answer(callback, true, "ok"); }

        public static void querySkuDetails(object activity, string skuIdsJson, string callback)
        {
            var details = new Dictionary<string, object[]>();
            if (TestSku != null && JsonConvert.DeserializeObject<List<string>>(skuIdsJson).Contains(TestSku))
                details[TestSku] = TestSkuDetails;
            Answer(callback, true, JsonConvert.SerializeObject(details));
        }

        public static void buySku(object activity, string skuId, string callback)
        {
            if (TestSku == null || skuId != TestSku)
            {
                Answer(callback, false, "USER_CANCELED");
                return;
            }
            var token = "test-token-" + ++Purchases;
            var originalJson = JsonConvert.SerializeObject(new Dictionary<string, string> { { "productId", skuId }, { "purchaseToken", token } });
            var purchase = new object[] { "test-order-" + Purchases, skuId, originalJson, token, "" };
            Owned.Add(purchase);
            Answer(callback, true, JsonConvert.SerializeObject(new[] { purchase }));
        }

        public static void checkPurchases(object activity, string callback) { Answer(callback, true, JsonConvert.SerializeObject(Owned)); }

        public static void consumePurchase(object activity, string purchaseToken, string callback)
        {
            bool owned = Owned.RemoveAll(p => (string)p[3] == purchaseToken) > 0;
            Answer(callback, owned, owned ? "ok" : "ITEM_NOT_OWNED");
        }

        public static void scheduleLocalNotification(object activity, int id, string title, string message, int seconds) { }

        public static void cancelAllNotifications(object activity) { }

        public static void requestStoreReview(object activity, string callback) { Answer(callback, true, "ok"); }

        private static void Answer(string callback, bool success, string payload)
        {
            int idAt = callback.LastIndexOf('.');
            int methodAt = callback.LastIndexOf('.', idAt - 1);
            UnityPlayer.UnitySendMessage(callback.Substring(0, methodAt), callback.Substring(methodAt + 1, idAt - methodAt - 1),
                callback.Substring(idAt + 1) + ":0" + (success ? "1" : "0") + ":" + payload);
        }
    }
}
