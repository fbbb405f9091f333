/*
 * Shows a name label over a map troop only while it is camping, building or refreshing the label
 * on demand and hiding it for every other state.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class TroopLabel : BuildingLabel
{
    public MapTroop Troop;

    public override void Update()
    {
        if (Troop.State == ActionType.CAMPING)
        {
            // This runs every frame, so work happens only when a refresh is requested or the label
            // is missing; it relies on Show leaving AttachedLabel set.
            if (ForceRefresh || AttachedLabel == null)
            {
                Debug.Log("ForceRefreshLabel...");
                Show();
                var label = AttachedLabel.GetComponent<UIBuildingLabel>();
                label.SetName(Troop);
                label.Unselect();
                NameSet = true;
                ForceRefresh = false;
            }
        }
        else
        {
            if (AttachedLabel != null)
            {
                Hide();
                NameSet = false;
            }
        }
    }
}
