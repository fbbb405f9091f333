/*
 * Renames the hero from the text in NameInput, paid either with an item or with gold. The gold
 * path first checks the item's PremiumCost through the view manager and sends the request only if
 * that check succeeds. Both paths share HandleOnFinished, which hides the view on success and maps
 * server error text to a localized notification.
 */
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIChangeHeroName : MonoBehaviour
{
    public UIInput NameInput;

    public string ItemName;

    public void RequestChangeNameItem()
    {
        UIViewManager.Instance.WatchRequest(GameApi.Instance.ChangeHeroName(NameInput.value, false), (System.Action<AbstractRequest>)HandleOnFinished);
    }

    public void RequestChangeNameGold()
    {
        // The gold price is read from the item named by ItemName in the game metadata.
        var cost = GameMetaData.FindItem(ItemName).PremiumCost;
        UIViewManager.Instance.PrecheckGoldQuantity(cost, delegate(bool success)
        {
            if (success)
            {
                UIViewManager.Instance.WatchRequest(GameApi.Instance.ChangeHeroName(NameInput.value, true), (System.Action<AbstractRequest>)HandleOnFinished);
            }
        }, false);
    }

    private void HandleOnFinished(AbstractRequest request)
    {
        if (request.Status == RequestStatus.SUCCESS)
        {
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.hero_renamed"));
            GetComponent<UIView>().Hide();
        }
        else if (request.Status == RequestStatus.ERROR)
        {
            // Errors are matched by the start of the server's message. Both known messages show
            // the same length notice, and any other error, including one with no text, shows the
            // generic server error.
            if ((request.Error != null) && request.Error.StartsWith("Error: name is a"))
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.hero_illegal_length"));
            }
            else if ((request.Error != null) && request.Error.StartsWith("Error: must be within"))
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.hero_illegal_length"));
            }
            else
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.server"));
            }
        }
    }
}
