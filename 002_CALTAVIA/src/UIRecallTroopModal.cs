/*
 * Lets the player recall one troop by paying either gold or an item, and closes itself once the
 * server changes that troop. Initialize must set the troop before a recall button does anything.
 * OnEnable and OnDisable attach and detach the handlers on GameApi's troop events, and disabling
 * also clears the troop, so a reopened modal needs Initialize again.
 */
using System;
using CALTAVIA.Network.Objects;
using UnityEngine;
using CALTAVIA.Network.Requests;

public class UIRecallTroopModal : MonoBehaviour {
    private PlayerTroops CurrentTroop;

    public void Initialize(PlayerTroops troop) {
        this.CurrentTroop = troop;
    }

    private void OnEnable() {
        GameApi.Instance.OnPlayerTroopsUpdated += OnPlayerTroopsUpdated;
        GameApi.Instance.OnPlayerTroopsRemoved += OnPlayerTroopsRemoved;
    }

    private void OnDisable() {
        GameApi.Instance.OnPlayerTroopsUpdated -= OnPlayerTroopsUpdated;
        GameApi.Instance.OnPlayerTroopsRemoved -= OnPlayerTroopsRemoved;
        CurrentTroop = null;
    }

    private void OnPlayerTroopsUpdated(PlayerTroops troops) {
        // Any update of this troop whose action is not DISPATCHED closes the modal; updates for
        // other troop ids are ignored.
        if (CurrentTroop != null && CurrentTroop.Id == troops.Id && troops.Action != "DISPATCHED") {
            GetComponent<UIView>().Hide();
        }
    }

    private void OnPlayerTroopsRemoved(PlayerTroops troops) {
        if (CurrentTroop != null && CurrentTroop.Id == troops.Id) {
            GetComponent<UIView>().Hide();
        }
    }

    public void RecallWithGold() {
        if (CurrentTroop != null) {
            // Checks for 40 gold first, and sends the recall only if that check succeeds; the
            // modal closes when the request finishes, whatever its result.
            UIViewManager.Instance.PrecheckGoldQuantity(40, delegate (bool success) {
                if (success) {
                    UIViewManager.Instance.WatchRequest(GameApi.Instance.RecallTroops(CurrentTroop.Id, false, true)).OnFinished += delegate (bool x) {
                        GetComponent<UIView>().Hide();
                    };
                }
            });
        }
    }

    public void RecallWithItem() {
        if (CurrentTroop != null) {
            UIViewManager.Instance.WatchRequest(GameApi.Instance.RecallTroops(CurrentTroop.Id, false)).OnFinished += delegate (bool success) {
                GetComponent<UIView>().Hide();
            };
        }
    }
}
