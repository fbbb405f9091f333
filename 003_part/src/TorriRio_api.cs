/*
 * Declares the platform-neutral interfaces that callers use for SKU details and purchases; a
 * purchase copies its store data into a ServerPurchase as key-value parameters.
 */
using UnityEngine;
using Newtonsoft.Json;

public partial class TorriRio : MonoBehaviour {
    public interface Purchase
    {
	    string GetSkuId();
	    SkuDetails GetSkuDetails();
	    void PrepareServerPurchase(ServerPurchase serverPurchase);
    }

    public interface ServerPurchase
    {
        void SetPurchaseParameter(string key, object value);
    }

	public interface SkuDetails
	{
		string GetSkuId();
		string GetDisplayPrice();
		decimal GetPriceAmount();
		string GetCurrency();
	}
}
