/*
 * Converts Google Play purchase results to and from JSON and sends each receipt to the game server
 * for validation, as the Google-specific AbstractReceiptManager. Deserialize rebuilds a successful
 * UM_PurchaseResult by looking up the SKU in the Android inventory. ProcessReceipt posts token,
 * original JSON, signature, price, currency and product id through GameApi.IapGoogle. When that
 * request finishes, the order id is reported back through OnReceiptProcessed, and successful
 * purchases are also forwarded to AppsFlyer and GameAnalytics.
 */
using CALTAVIA.Network.Requests;
using Newtonsoft.Json;
using UnityEngine;


public class GoogleReceiptManager : AbstractReceiptManager
{
	private const string _pkey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	protected override string Serialize(UM_PurchaseResult result)
	{
		return JsonConvert.SerializeObject(result.Google_PurchaseInfo);
	}

	protected override UM_PurchaseResult Deserialize(string raw)
	{
		GooglePurchaseTemplate googlePurchaseTemplate = JsonConvert.DeserializeObject<GooglePurchaseTemplate>(raw);
		GoogleProductTemplate productDetails = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails(googlePurchaseTemplate.SKU);
		// A SKU missing from the inventory yields null instead of a result, so callers must handle
		// null.
		if (productDetails == null)
		{
			UnityEngine.Debug.LogWarning("Can't handle unknown product for SKU " + googlePurchaseTemplate.SKU);
			return null;
		}
		UM_InAppProduct uM_InAppProduct = new UM_InAppProduct();
		uM_InAppProduct.SetTemplate(productDetails);
		UM_PurchaseResult uM_PurchaseResult = new UM_PurchaseResult();
		uM_PurchaseResult.Google_PurchaseInfo = googlePurchaseTemplate;
		uM_PurchaseResult.product = uM_InAppProduct;
		uM_PurchaseResult.isSuccess = true;
		return uM_PurchaseResult;
	}

	public override string Prefix
	{
		get
		{
			return "googleReceipt";
		}
	}

	protected override void ProcessReceipt(string orderId, UM_PurchaseResult obj)
	{
		IapGoogle request = GameApi.Instance.IapGoogle(obj.Google_PurchaseInfo.token, obj.Google_PurchaseInfo.originalJson, obj.Google_PurchaseInfo.signature, obj.product.AndroidTemplate.Price.ToString(), obj.product.AndroidTemplate.PriceCurrencyCode, obj.product.id);
		request.watch().OnFinished += delegate(bool success)
		{
			// Success, a failed-validation reply or a duplicate transaction id all complete the
			// receipt; any other error only logs a warning.
			if (success || request.Error == "Error: failed to validate purchase" || request.Error == "duplicate_transaction_id")
			{
				OnReceiptProcessed(orderId);
			}
			else
			{
				UnityEngine.Debug.LogWarning("GoogleReceiptManager could not process receipt:" + request.Error);
			}
			if (success)
			{
				if (AppsFlyerInit.Initialized)
				{
					AppsFlyer.validateReceipt(_pkey, obj.Google_PurchaseInfo.originalJson, obj.Google_PurchaseInfo.signature, obj.product.AndroidTemplate.Price.ToString(), obj.product.AndroidTemplate.PriceCurrencyCode, new System.Collections.Generic.Dictionary<string, string>());
				}
				else
				{
					UnityEngine.Debug.Log("AppsFlyer not initialized...");
				}
				// The price is sent in hundredths, floored: 2.5 becomes 250.
				GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(obj.product.AndroidTemplate.PriceCurrencyCode, Mathf.FloorToInt(obj.product.AndroidTemplate.Price * 100f), "itemPack", obj.product.id, "store");
			}
		};
	}
}
