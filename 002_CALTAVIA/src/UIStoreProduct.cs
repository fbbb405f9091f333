/*
 * Initialize fills the row from a payment product and keeps it for BuyProduct, which uses its
 * offer flag and key; the labels show the credits, a price and any bonus percent.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

/// <summary>
/// One product row of the premium store. Special offers open the product modal with their rewards;
/// other products are bought directly.
/// </summary>
public class UIStoreProduct : MonoBehaviour
{
    public UILabel LabelGold;
    public UILabel LabelPrice;
    public UILabel LabelPercentage;

    private PaymentProduct CurrentProduct;

    public void Initialize(PaymentProduct product)
    {
        this.CurrentProduct = product;

        this.LabelGold.text = product.credits + " " + GarnetecLocalization.GetFormattedValue("item.resourcePackage_gold");

        UM_InAppProduct productById = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(product.key);
        int usd;
        // Price order: the in-app store's localized price when the store knows the key, else the
        // "usd" entry with a price tag marker appended, else blank.
        if (productById != null)
            this.LabelPrice.text = productById.LocalizedPrice;
        else if (product.currencies != null && product.currencies.TryGetValue("usd", out usd))
            this.LabelPrice.text = usd + "$$PRICETAG$$";
        else
            this.LabelPrice.text = string.Empty;

        // A bonus of 12 shows "+ 12 %"; zero or less leaves the label empty.
        this.LabelPercentage.text = product.displayBonus > 0 ? string.Format("+ {0} %", product.displayBonus) : string.Empty;
    }

    public void BuyProduct()
    {
        if (this.CurrentProduct.IsSpecialOffer)
            UIViewManager.Instance.ShowPremiumProduct(this.CurrentProduct);
        else
            ClientPlatform.Purchase(this.CurrentProduct.key);
    }
}
