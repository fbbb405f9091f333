/*
 * Dialog for demolishing the selected base building. OnViewShow fills in the duration and power
 * loss from the building's current level definition and disables destroy while an upgrade or
 * demolish task is running. The three click handlers each read the slot from
 * ClickableBaseBuilding.SelectedBuilding and call RemoveBuilding with different flags: timed, item
 * or gold. Each hides the demolish view when its request finishes.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using UnityEngine;
using DisableLogging;

/// <summary>
/// This class controls the dialog that appears after clicking on a building
/// </summary>
public class UIDemolishDialog : MonoBehaviour
{
    public UILabel PowerLabel;
    public UILabel TimeLabel;
    public UIButton DestroyButton;

    void OnViewShow()
    {
        var slot = ClickableBaseBuilding.SelectedBuilding.Slot;

        TimeLabel.text = NumberFormatter.Duration(slot.CurrentBuildingInstance.GetLevelDefinition().DemolishDuration);
        // Power is shown with a leading minus, e.g. a PowerInfluence of 120 shows "- 120".
        PowerLabel.text = string.Format("- {0}", slot.CurrentBuildingInstance.GetLevelDefinition().PowerInfluence);

        //Can not demolish the building if there are already upgrading/demolish tasks running
        if (GameApi.Instance.NumberOfTasksRunningWithTypes(new string[] { "UpgradeBuilding", "DemolishBuilding"}) > 0)
        {
            DestroyButton.isEnabled = false;
        }
        else
        {
            DestroyButton.isEnabled = true;
        }
    }

    /// <summary>
    /// User pressed on building or 'destroy'
    /// </summary>
    public void OnClickTask()
    {
        var slot = ClickableBaseBuilding.SelectedBuilding.Slot;
        Logger.Log("Requesting building removal: " + slot);
        // With both flags false this is the normal timed demolition. The view hides on finish
        // whatever the result.
        UIViewManager.Instance.WatchRequest(
            GameApi.Instance.RemoveBuilding(slot.CurrentBuildingInstance.Id, false, false)).OnFinished +=
            delegate { UIViewManager.Instance.DemolishView.Hide(); };
    }

    /// <summary>
    /// Instant demolish with an item
    /// </summary>
    public void OnClickInstantItem()
    {
        var slot = ClickableBaseBuilding.SelectedBuilding.Slot;
        Logger.Log("Requesting instant item building removal: " + slot);
        // Goes on only if one instant_demolish item is available; otherwise nothing is sent from
        // here.
        if (UIViewManager.Instance.PrecheckItemQuantity("instant_demolish", 1, false))
        {
            // The slot was captured before Deselect, and the request uses that captured slot.
            ClickableBaseBuilding.SelectedBuilding.Deselect();

            UIViewManager.Instance.WatchRequest(
                GameApi.Instance.RemoveBuilding(slot.CurrentBuildingInstance.Id, true, false)).OnFinished +=
                delegate { UIViewManager.Instance.DemolishView.Hide(); };
        }
    }

    /// <summary>
    /// Instant demolish by paying
    /// </summary>
    public void OnClickInstantGold()
    {

        // Asks for 15 gold. The building is looked up and deselected only after the callback
        // reports success, then removed with both flags true.
        UIViewManager.Instance.PrecheckGoldQuantity(15, (success) =>
        {
            if (success)
            {
                var slot = ClickableBaseBuilding.SelectedBuilding.Slot;
                Logger.Log("Requesting instant gold building removal: " + slot);
                ClickableBaseBuilding.SelectedBuilding.Deselect();
                UIViewManager.Instance.WatchRequest(
                    GameApi.Instance.RemoveBuilding(slot.CurrentBuildingInstance.Id, true, true)).OnFinished +=
                    delegate { UIViewManager.Instance.DemolishView.Hide(); };
            }
        });
    }
}
