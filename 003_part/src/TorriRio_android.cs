/*
 * Implements the operations on Android by calling static methods of a native plugin class. Init
 * must run first: it loads the configuration, then queues three steps that run in order: native
 * initialisation, a Play Services check that records PlayServicesStatus, and a step that sets
 * Initialized. Most operations refuse to start until that check has succeeded, then go through
 * DoWithPluginSequential so queued native calls run one at a time. Calls that reply asynchronously
 * pass a target from Callback and hold the queue until OnCallback answers. SKU details are fetched
 * once and cached, and buying and checking purchases depend on that cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/**
 * Android-specific hacks
 */
public partial class TorriRio : MonoBehaviour
{
	public class AndroidConfig
	{
		public string gcm_id;
		public string client_id;
		public string channel_title;
		public string channel_description;
	}

	private enum PlayServicesStatusType
	{
		UNKNOWN = 0,
		UNAVAILABLE,
		AVAILABLE
	}

	public void Init(Action<ConfigData> onConfigLoaded)
	{
		// The config handler runs synchronously, before any native call is queued.
		onConfigLoaded(LoadConfig());
		Debug.Log("TorriRio init Config.Android.gcm_id = " + Config.Android.gcm_id);
		Debug.Log("TorriRio init Config.Android.channel_title = " + Config.Android.channel_title);
		Debug.Log("TorriRio init Config.Android.channel_description = " + Config.Android.channel_description);

		// The native init call returns synchronously, so the step reports success itself and frees
		// the queue at once.
		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("init", activity, Config.Android.channel_title, Config.Android.channel_description);
			onSuccess("ok");
		}, success =>
		{
			Debug.Log("TorriRio_android init:" + success);
		}, error =>
		{
			Debug.LogWarning("TorriRio_android init: " + error);
		});

		// check if services could be initialized
		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			// This step holds the queue until the native side answers through OnCallback, so the
			// later step waits for the result.
			plugin.CallStatic("checkGooglePlayServices", activity, Callback(onSuccess, onError));
		}, success =>
		{
			PlayServicesStatus = PlayServicesStatusType.AVAILABLE;
			Debug.Log("TorriRio_android checkGooglePlayServices:" + success);
		}, error =>
		{
			PlayServicesStatus = PlayServicesStatusType.UNAVAILABLE;
			Debug.LogWarning("TorriRio_android checkGooglePlayServices: " + error);
		});
		
		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			// The queue is serial, so this runs only after the availability check has finished,
			// whether it succeeded or failed. Completion starts the next head before the previous
			// step's handler runs, so Initialized becomes true just before PlayServicesStatus is
			// updated.
			Initialized = true;
			onSuccess("ok");
		}, success =>
		{
		}, error =>
		{
		});
	}

	public void ClearNotifications(Action<string> _onSuccess, Action<string> _onError)
	{
		if (!AssertPlayServices(_onError))
		{
			return;
		}

		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("cancelAllNotifications", activity);
			onSuccess("ok");
		}, _onSuccess, _onError);
	}

	private bool AssertPlayServices(Action<string> _onError)
	{
		// UNKNOWN also fails here, so calls made before the check replies are rejected rather than
		// deferred.
		if (this.PlayServicesStatus != PlayServicesStatusType.AVAILABLE)
		{
			// The error is reported synchronously and nothing is queued.
			_onError("Google Play Services unavailable");
			return false;
		}
		return true;
	}

	public void RegisterForRemoteNotifications(Action<string> _onSuccess, Action<string> _onError)
	{
		if (!AssertPlayServices(_onError)) {
			return;
		}

		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			// Holds the queue until the native side replies through OnCallback.
			plugin.CallStatic("register", activity, Config.Android.gcm_id, Callback(onSuccess, onError));
		}, _onSuccess, _onError);
	}

    /// <summary>
    /// The delay in seconds is passed to the native call unchanged.
    /// </summary>
    public void ScheduleLocalNotification(int id, string title, string message, int seconds, Action<string> _onSuccess, Action<string> _onError)
	{
		if (!AssertPlayServices(_onError)) {
			return;
		}

		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("scheduleLocalNotification", activity, id, title, message, seconds);
			onSuccess("ok");
		}, _onSuccess, _onError);
	}

	public void SignIn(Action<string> _onSuccess, Action<string> _onError)
	{
		if (!AssertPlayServices(_onError)) {
			return;
		}

		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("signInGooglePlayServices", activity, Callback(onSuccess, onError));
		}, _onSuccess, _onError);
	}

	public void SignOut(Action<string> _onSuccess, Action<string> _onError)
	{
		if (!AssertPlayServices(_onError)) {
			return;
		}

		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("signOutGooglePlayServices", activity, Callback(onSuccess, onError));
		}, _onSuccess, _onError);
	}

    public void GetSkuDetails(Action<Dictionary<string, SkuDetails>> _onSuccess, Action<string> _onError)
    {
		if (!AssertPlayServices(_onError)) {
			return;
		}

		// Once the cache is filled, later calls answer synchronously without touching the plugin
		// or the queue.
		if (this.SkuDetailsData == null) {
			DoWithPluginSequential<Dictionary<string, SkuDetails>>((plugin, activity, onSuccess, onError) =>
			{
                // Sends the configured ids as a JSON array, for example ["a","b"].
                var json = JsonConvert.SerializeObject(Config.sku_ids);

				plugin.CallStatic("querySkuDetails", activity, json, Callback(result =>
				{
					try
					{
                        // The cache is set before the caller's handler runs; a parse failure
                        // leaves it null and is reported as an error.
                        this.SkuDetailsData = ParseSkuDetails(result);
						onSuccess(this.SkuDetailsData);
					}
					catch (Exception e)
					{
						onError(e.Message);
					}
				}, onError));
			}, _onSuccess, _onError);
		}
		else {
			_onSuccess(this.SkuDetailsData);
		}
    }

	public void BuySku(string skuId, Action<List<Purchase>> _onSuccess, Action<string> _onError)
    {
		if (!AssertPlayServices(_onError)) {
			return;
		}
		
		// Purchases are limited to SKUs already in the cache, so GetSkuDetails must have succeeded
		// first.
		if (this.SkuDetailsData == null || !this.SkuDetailsData.ContainsKey(skuId))
		{
			_onError("unknown product");
			return;
		}
		
		DoWithPluginSequential<List<Purchase>>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("buySku", activity, skuId, Callback(json =>
			{
				try
				{
                    var purchases = ParsePurchaseList(json);
					onSuccess(purchases);
				}
				catch (Exception e)
				{
					onError(e.Message);
				}
			}, onError));
		}, _onSuccess, _onError);
    }

	public void CheckPurchases(Action<List<Purchase>> _onSuccess, Action<string> _onError)
    {
		if (!AssertPlayServices(_onError)) {
			return;
		}
		
		// Parsed purchases take their details from this cache, so it must be loaded first.
		if (this.SkuDetailsData == null)
		{
			_onError("no sku details data");
			return;
		}

		DoWithPluginSequential<List<Purchase>>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("checkPurchases", activity, Callback(json =>
			{
				try
				{
                    var purchases = ParsePurchaseList(json);
					onSuccess(purchases);
				}
				catch (Exception e)
				{
					Debug.LogWarning(e);
					onError(e.Message);
				}
			}, onError));
		}, _onSuccess, _onError);
    }

    public void ConsumePurchase(Purchase purchase, Action<object> _onSuccess, Action<string> _onError)
    {
		if (!AssertPlayServices(_onError)) {
			return;
		}
		
		try
		{
			// Only purchases built by ParsePurchaseList carry a token; any other Purchase type
			// fails this cast and is reported through _onError.
			var purchaseImpl = (AndroidPurchaseImpl)(object)purchase;
			DoWithPluginSequential<object>((plugin, activity, onSuccess, onError) =>
			{
				plugin.CallStatic("consumePurchase", activity, purchaseImpl.PurchaseToken, Callback(anything =>
				{
					// The reply text is ignored, and success always reports null.
					onSuccess(null);
				}, onError));
			}, _onSuccess, _onError);
		}
		catch (Exception e)
		{
			_onError(e.Message);
		}
    }

	/// <summary>
	/// Runs synchronously outside the queue and without a Play Services check. Lookup failures
	/// appear as error entries in the dictionary, and onSuccess is always called.
	/// </summary>
	public void GetAdvertisingDetails(Action<Dictionary<string, object>> onSuccess, Action<string> onError)
	{
		var dictionary = new Dictionary<string, object>();
		AddAndroidAdvertisingDetails(dictionary);

		onSuccess(dictionary);
	}

	/// <summary>
	/// Unlike the other store operations, this one skips the Play Services check.
	/// </summary>
	public void RequestStoreReview(Action<string> _onSuccess, Action<string> _onError)
	{
		DoWithPluginSequential<string>((plugin, activity, onSuccess, onError) =>
		{
			plugin.CallStatic("requestStoreReview", activity, Callback(onSuccess, onError));
		}, _onSuccess, _onError);
	}

	private static void AddAndroidAdvertisingDetails(Dictionary<string, object> dictionary)
	{
		// Each lookup has its own try, so a failure in one still lets the other run. If getId
		// succeeds but the tracking flag throws, the dictionary holds android_advertisingId
		// together with android_AdvertisingIdClient_error.
		try
		{
			using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var idClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient"))
			using (var info = idClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity))
			{
				dictionary.Add("android_advertisingId", info.Call<string>("getId"));
				dictionary.Add("android_limitAdTrackingEnabled", info.Call<bool>("isLimitAdTrackingEnabled"));
			}
		}
		catch (Exception e)
		{
			Debug.LogError("could not get android ad data " + e.Message);
			dictionary.Add("android_AdvertisingIdClient_error", e.Message);
		}

		try
		{
			using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var contentResolver = activity.Call<AndroidJavaObject>("getContentResolver"))
			using (var settings = new AndroidJavaClass("android.provider.Settings$Secure"))
			{
				dictionary.Add("android_id", settings.CallStatic<string>("getString", contentResolver, settings.GetStatic<string>("ANDROID_ID")));
			}
		}
		catch (Exception e)
		{
			Debug.LogError("could not get android secure settings" + e.Message);
			dictionary.Add("android_SettingsSecure_error", e.Message);
		}
	}
	
	private static Dictionary<string, SkuDetails> ParseSkuDetails(string json)
	{
		var dictionary = new Dictionary<string, SkuDetails>();
		// Expects an object that maps each SKU id to an array of [displayPrice, amount, currency].
		var skudetails = JsonConvert.DeserializeObject<Dictionary<string, object[]>>(json);
        foreach (var kv in skudetails)
		{
			var displayPrice = (string)kv.Value[0];
			// Json.NET reads integers inside object arrays as long, and Convert accepts that or a
			// numeric string.
			var priceAmount = Convert.ToInt64(kv.Value[1]);
			var currency = (string)kv.Value[2];
			var skuId = kv.Key;
			// The amount is scaled down by one million, so 1990000 becomes 1.99.
			dictionary.Add(kv.Key, new SkuDetailsImpl(skuId, displayPrice, priceAmount / (decimal)1000000, currency));
		}

		return dictionary;
	}

	private static List<Purchase> ParsePurchaseList(string json)
    {
		var result = new List<Purchase>();
        // Each purchase is a positional array: order id, SKU id, original JSON, token and
        // signature.
        var purchases = JsonConvert.DeserializeObject<object[][]>(json);
		foreach (var purchase in purchases)
		{
			// Details come from the cached SKU data and are null when that SKU is not cached.
			result.Add(new AndroidPurchaseImpl
			{
				OrderId = (string)purchase[0],
				SkuId = (string)purchase[1],
				OriginalJson = (string)purchase[2],
				PurchaseToken = (string)purchase[3],
				Signature = (string)purchase[4],
                Details = TorriRio.Instance.GetSkuDetails((string)purchase[1]),
			});
		}
		return result;
    }

	public class SkuDetailsImpl : SkuDetails
    {
		string Currency;
		string DisplayPrice;
		string SkuId;
		decimal PriceAmount;
		
		public SkuDetailsImpl(string skuId, string displayPrice, decimal priceAmount, string currency)
		{
			SkuId = skuId;
			DisplayPrice = displayPrice;
			PriceAmount = priceAmount;
			Currency = currency;
		}

		public string GetCurrency()
		{
			return this.Currency;
		}

		public string GetDisplayPrice()
		{
			return this.DisplayPrice;
		}

		public decimal GetPriceAmount()
		{
			return this.PriceAmount;
		}

		public string GetSkuId()
		{
			return this.SkuId;
		}
    }

	public class AndroidPurchaseImpl : Purchase
    {
		public string SkuId;
		public string OrderId;
		public string OriginalJson;
		public string PurchaseToken;
		public string Signature;
		public SkuDetails Details;
		
		public SkuDetails GetSkuDetails()
		{
			return Details;
		}

		public string GetSkuId()
		{
			return SkuId;
		}

		/// <summary>
		/// Needs non-null Details, and sends the price as the display string rather than the
		/// numeric amount.
		/// </summary>
		public void PrepareServerPurchase(ServerPurchase serverPurchase)
		{
			serverPurchase.SetPurchaseParameter("data", OriginalJson);
			serverPurchase.SetPurchaseParameter("signature", Signature);
			serverPurchase.SetPurchaseParameter("price", Details.GetDisplayPrice());
			serverPurchase.SetPurchaseParameter("currency", Details.GetCurrency());
			serverPurchase.SetPurchaseParameter("productId", Details.GetSkuId());
		}
    }
}
