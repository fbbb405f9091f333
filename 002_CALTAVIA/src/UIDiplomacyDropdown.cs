/*
 * Dropdown that shows and changes the diplomacy status toward one alliance. Initialize stores the
 * alliance id, reads the current status, adds the three options once and selects the localized
 * label of that status. It enables the control only for a leader or co-leader looking at a
 * different alliance. OnValueChanged sends a changed selection, locks the control while the
 * request runs, then calls Initialize again to re-read the status.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIDiplomacyDropdown : MonoBehaviour
{
    public UIPopupList Dropdown;
    private long CurrentAllianceId;
    private DiplomacyStatusType CurrentStatus;

    public void Initialize(long allianceId)
    {
        CurrentAllianceId = allianceId;
        CurrentStatus = GameApi.Instance.GetDiplomacyStatus(allianceId);

        // Options are added only on the first call, so repeated Initialize calls keep exactly
        // three entries.
        if (Dropdown.items.Count == 0)
        {
            Dropdown.AddItem(GarnetecLocalization.GetFormattedValue("ui.diplomacy.NONE"), DiplomacyStatusType.NONE);
            Dropdown.AddItem(GarnetecLocalization.GetFormattedValue("ui.diplomacy.FOE"), DiplomacyStatusType.FOE);
            Dropdown.AddItem(GarnetecLocalization.GetFormattedValue("ui.diplomacy.FRIEND"), DiplomacyStatusType.FRIEND);
        }

        // Selection works by localized text built from the enum name, e.g. FOE gives
        // "ui.diplomacy.FOE", which matches the text added above.
        Dropdown.value = GarnetecLocalization.GetFormattedValue(string.Format("ui.diplomacy.{0}", CurrentStatus));

        if (GameApi.Instance.IsInAlliance && CurrentAllianceId != GameApi.Instance.Alliance.Id
            && (GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER || GameApi.Instance.Alliance.Role == AllianceRoleType.CO_LEADER))
        {
            Dropdown.backgroundColor = new Color(1f, 1f, 1f, 1f);
            Dropdown.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            Dropdown.backgroundColor = new Color(.8f, .8f, .8f, 1f);
            Dropdown.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void OnValueChanged()
    {
        var selectedStatus = (DiplomacyStatusType)Dropdown.data;
        // Picking the status already held sends nothing.
        if (CurrentStatus != selectedStatus)
        {
            Dropdown.backgroundColor = new Color(.8f, .8f, .8f, 1f);
            Dropdown.GetComponent<BoxCollider>().enabled = false;
            UIViewManager.Instance.WatchRequest(GameApi.Instance.SetDiplomacyStatus(CurrentAllianceId, selectedStatus)).OnFinished +=
                success =>
                {
                    if (success)
                    {
                        UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.diplomacy.confirmation_" + selectedStatus));
                    }
                    // Runs on failure too, so the control is unlocked and shows the status held
                    // again.
                    Initialize(CurrentAllianceId);
                };
        }
    }
}
