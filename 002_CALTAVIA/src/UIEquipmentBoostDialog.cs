/*
 * Asks the player to confirm boosting an item and reports the choice once through a callback.
 * ShowForItem works out the boost points needed from the item's quality and level. If the player
 * has enough points, a plain boost button shows; otherwise a credits button shows with its credit
 * price. Each button handler, and hiding the view, takes the callback, clears it and then calls
 * it. As a result at most one result is delivered per ShowForItem.
 */
using System;
using UnityEngine;

public class UIEquipmentBoostDialog : MonoBehaviour
{
    public enum ConfirmType { CONFIRM, CONFIRM_CREDITS, CANCEL }
    public delegate void CallbackHandler(ConfirmType result, int credits);

    public UILabel      CostsLabel;
    public UILabel      MessageLabel;
    public UILabel      CreditsLabel;

    public GameObject   BoostButton;
    public GameObject   CreditsButton;

    CallbackHandler     Callback;

    /// <summary>
    /// The credit price set by the last ShowForItem; it stays 0 when points cover the cost.
    /// </summary>
    int                 CreditsValue;

    public void ShowForItem(ItemDefinition item, CallbackHandler callback)
    {
        CreditsValue = 0;
        GetComponent<UIView>().Show(false);

        Callback = callback;
        GameApi api = GameApi.Instance;

        int needed = api.GetEquipmentBoostPoints(Convert.ToInt32(item.DisplayNameArgs[2]), Convert.ToInt32(item.DisplayNameArgs[0]));

        bool canAfford = needed <= api.EquipmentPoints;
        if (canAfford)
        {
            CostsLabel.gameObject.SetActive(true);
            // Shows owned points over needed points, for example 1200 owned and 800 needed.
            CostsLabel.text = string.Format("[{0}]{1}[-] / {2}", api.EquipmentPoints < needed ? "af1c08" : "ffffff", NumberFormatter.Currency(api.EquipmentPoints), NumberFormatter.Currency(needed));
            BoostButton.SetActive(true);
            CreditsButton.SetActive(false);
            MessageLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.boost_message", item.DisplayName);
        }
        else
        {
            CostsLabel.gameObject.SetActive(false);
            BoostButton.SetActive(false);
            CreditsButton.SetActive(true);
            CreditsLabel.text = NumberFormatter.Currency(CreditsValue = api.GetCreditsForEqPoints(needed));
            MessageLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.boost_message_credits", item.DisplayName);
        }
    }

    /// <summary>
    /// Hiding the view some other way reports a cancel. If a button's Hide leads here, Callback is
    /// already null, so nothing is reported twice.
    /// </summary>
    public void OnViewHide()
    {
        OnCancelButton();
    }


    public void OnConfirmButton()
    {
        CallbackHandler cb = Callback;
        // Cleared before the call so that a hide or a re-entry during the callback can't fire it
        // again.
        Callback = null;

        if (cb != null)
        {
            cb(ConfirmType.CONFIRM, 0);
        }
        GetComponent<UIView>().Hide();
    }

    public void OnCreditsButton()
    {
        CallbackHandler cb = Callback;
        Callback = null;

        if (cb != null)
        {
            cb(ConfirmType.CONFIRM_CREDITS, CreditsValue);
        }
        GetComponent<UIView>().Hide();
    }

    public void OnCancelButton()
    {
        CallbackHandler cb = Callback;
        Callback = null;

        if (cb != null)
        {
            cb(ConfirmType.CANCEL, 0);
        }
        GetComponent<UIView>().Hide();
    }
}
