// Stand-in for the mobile-services plugin's billing (UM_InAppPurchaseManager, Google Play billing's
// AndroidInAppPurchaseManager and their result types): billing connects, the store sells no products, and a
// purchase ends CANCELED, unpaid. Only the test hook UM_InAppPurchaseManager.TestCompletePurchase adds a
// product whose purchase is paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction = delegate { };
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction = delegate { };

    private static int Purchases;

    public bool IsInited { get; private set; }

    public bool IsPurchasingAvailable { get { return IsInited; } }

    public void Init()
    {
        IsInited = true;
        OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true, message = "connected" });
    }

    public UM_InAppProduct GetProductById(string id)
    {
        var template = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails(id);
        if (template == null) return null;
        var product = new UM_InAppProduct();
        product.SetTemplate(template);
        return product;
    }

    public void Purchase(string id)
    {
        var result = new UM_PurchaseResult { product = GetProductById(id), Google_PurchaseInfo = new GooglePurchaseTemplate { SKU = id, state = GooglePurchaseState.CANCELED } };
        if (result.product != null)
        {
            result.isSuccess = true;
            result.Google_PurchaseInfo.state = GooglePurchaseState.PURCHASED;
            result.Google_PurchaseInfo.token = "test-token-" + ++Purchases;
            result.Google_PurchaseInfo.originalJson = JsonConvert.SerializeObject(new Dictionary<string, string> { { "productId", id }, { "purchaseToken", result.Google_PurchaseInfo.token } });
            result.Google_PurchaseInfo.signature = "";
        }
        OnPurchaseFlowFinishedAction(result);
    }

    /// <summary>
    /// Test hook, for tests only: the store sells skuId at price in currencyCode, and its purchase is paid.
    /// </summary>
    public static void TestCompletePurchase(string skuId, float price, string currencyCode)
    {
        SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.Products.Add(new GoogleProductTemplate
        {
            SKU = skuId, Price = price, PriceCurrencyCode = currencyCode,
            LocalizedPrice = price.ToString("0.00", CultureInfo.InvariantCulture) + " " + currencyCode
        });
    }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    private readonly AndroidInventory _inventory = new AndroidInventory();

    public AndroidInventory inventory { get { return _inventory; } }
}

public class AndroidInventory
{
    internal readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();

    public GoogleProductTemplate GetProductDetails(string sku) { return Products.Find(p => p.SKU == sku); }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string PriceCurrencyCode;
    public string LocalizedPrice;

    public float Price { get; set; }
}

public class UM_InAppProduct
{
    public string id { get; private set; }

    public GoogleProductTemplate AndroidTemplate { get; private set; }

    public string LocalizedPrice { get { return AndroidTemplate.LocalizedPrice; } }

    public void SetTemplate(GoogleProductTemplate template)
    {
        AndroidTemplate = template;
        id = template.SKU;
    }
}

public enum GooglePurchaseState
{
    PURCHASED,
    CANCELED
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string token;
    public string originalJson;
    public string signature;
    public GooglePurchaseState state;
}

public class IOSStoreKitResult
{
    public string Receipt { get; private set; }
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
    public GooglePurchaseTemplate Google_PurchaseInfo;
    public IOSStoreKitResult IOS_PurchaseInfo;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
    public string message;
}
