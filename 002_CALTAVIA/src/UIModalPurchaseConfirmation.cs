/*
 * Purchase dialog showing a localized body and a formatted price, passing a confirmation to the
 * stored callback.
 */
using System;
using UnityEngine;

public class UIModalPurchaseConfirmation : MonoBehaviour
{
    public UILabel CostLabel;
    public UILabel TextLabel;
    
    public Action<bool> Delegate;

    public void Initialize(int cost, Action<bool> actionDelegate)
    {
        TextLabel.text = GarnetecLocalization.GetFormattedValue("ui.buy_item_body", cost);
        Delegate = actionDelegate;
        CostLabel.text = NumberFormatter.Currency(cost);
    }

    /// <summary>
    /// Only ever reports true, and does not hide the dialog itself.
    /// </summary>
    public void BuyItem()
    {
        Delegate(true);
    }
}
