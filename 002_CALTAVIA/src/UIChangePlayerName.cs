/*
 * Renames the player from NameInput, paid with an item or with gold, and shows server errors in an
 * optional ErrorLabel. Each request clears the old error and does nothing if the name is empty.
 * Both paths attach a finish handler that hides the view on success or writes the localized error,
 * and the gold path first checks the item's PremiumCost.
 */
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIChangePlayerName : MonoBehaviour
{
    public UIInput NameInput;

    public string ItemName;

    public UILabel ErrorLabel;

    private void OnSuccess()
    {
        GetComponent<UIView>().Hide();
        UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.player_renamed_message"));
    }

    public void RequestChangeNameItem()
    {
        // ErrorLabel is optional, so every write to it is guarded.
        if (ErrorLabel != null)
        {
            ErrorLabel.text = string.Empty;
        }
        // An empty name sends no request and shows no message.
        if (string.IsNullOrEmpty(NameInput.value))
        {
            return;
        }
        {
            AbstractRequest r = UIViewManager.Instance.WatchRequest(GameApi.Instance.RenamePlayer(NameInput.value, false), null);
            // On failure the server's error is shown; on success the view closes with a
            // notification.
            r.OnFinished += delegate(bool success)
            {
                if (!success && (ErrorLabel != null))
                {
                    ErrorLabel.text = this.ToError(r.Error);
                }
                if (success)
                {
                    OnSuccess();
                }
            };
        }
    }

    public void RequestChangeNameGold()
    {
        int goldCost = GameMetaData.FindItem(ItemName).PremiumCost;
        if (ErrorLabel != null)
        {
            ErrorLabel.text = string.Empty;
        }
        if (string.IsNullOrEmpty(NameInput.value))
        {
            return;
        }
        // The gold check runs only after the name passes the empty check, and the request is sent
        // only if the check succeeds.
        UIViewManager.Instance.PrecheckGoldQuantity(goldCost, delegate(bool success)
        {
            if (success)
            {
                AbstractRequest r = UIViewManager.Instance.WatchRequest(GameApi.Instance.RenamePlayer(NameInput.value, true), null);
                r.OnFinished += delegate(bool success2)
                {
                    if (!success2 && (ErrorLabel != null))
                    {
                        ErrorLabel.text = this.ToError(r.Error);
                    }
                    if (success2)
                    {
                        OnSuccess();
                    }
                };
            }
        }, false);
    }

    /// <summary>
    /// Builds the localization key from the server message. Example: "Error: name_taken" becomes
    /// "ui.error.name_taken", and a null error gives "ui.error.server".
    /// </summary>
    private string ToError(string input)
    {
        return GarnetecLocalization.GetFormattedValue("ui.error." + ((input != null) ? input.Replace("Error: ", string.Empty) : "server"));
    }
}
