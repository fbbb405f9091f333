/*
 * Shows one blacklisted player's name. The remove button asks the game API to unblock that Id, and
 * a localized notice naming the player appears only if the request succeeds.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public class UIBlacklistEntry : MonoBehaviour {
    public string Name;
    public long Date;
    public long Id;

    public UILabel NameLabel;

    private void Start() {
        NameLabel.text = Name;
    }

    public void OnRemoveButtonPressed() {
        UIViewManager.Instance.WatchRequest(GameApi.Instance.RemoveFromBlacklist(Id)).OnFinished += success => {
            if (success) {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.blacklist_removed_message", Name));
            }
        };
    }
}
