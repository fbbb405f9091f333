/*
 * Diplomacy screen that holds the friend and foe lists. Showing the content, or any diplomacy
 * update, calls Reload. Reload sets every list to loading and requests details; the details event
 * then fills lists marked Friend with friends and the rest with foes. If the request fails, each
 * list gets an empty array and shows its no-entries state. Pick opens the alliance picker, asks
 * for confirmation, then sets the new status.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIDiplomacy : MonoBehaviour
{
    public UIDiplomacyList[] Lists;
    /// <summary>
    /// Keeps Start from subscribing twice and lets OnDestroy unsubscribe only what was subscribed.
    /// </summary>
    private bool Registered = false;
    public GameObject SearchResultPrefab;

    void Start()
    {
        if (!Registered)
        {
            Registered = true;
            GameApi.Instance.OnDiplomacyUpdated += GameApi_Instance_OnDiplomacyUpdated;
                GameApi.Instance.OnDiplomacyDetails += GameApi_Instance_OnDiplomacyDetails;
        }
    }

    public void OnShowContent()
    {
        Reload();
    }

    /// <summary>
    /// The lists are filled from this event, not from the request callback in Reload.
    /// </summary>
    void GameApi_Instance_OnDiplomacyDetails(DiplomacyDetail[] friends, DiplomacyDetail[] foes)
    {
        foreach (var list in Lists)
        {
            if (list.Friend)
            {
                list.SetEntries(friends);
            }
            else
            {
                list.SetEntries(foes);
            }
        }
    }

    void OnDestroy()
    {
        if (Registered)
        {
            GameApi.Instance.OnDiplomacyUpdated -= GameApi_Instance_OnDiplomacyUpdated;
            GameApi.Instance.OnDiplomacyDetails -= GameApi_Instance_OnDiplomacyDetails;

            Registered = false;
        }
    }

    void GameApi_Instance_OnDiplomacyUpdated(long[] friends, long[] foes)
    {
        Reload();
    }

    private void Reload()
    {
        foreach (var list in Lists)
        {
            list.OnLoading();
        }
        // A successful request is handled by OnDiplomacyDetails; this callback only covers
        // failure.
        GameApi.Instance.GetDiplomacyDetails().watch().OnFinished += delegate(bool success)
        {
            if (!success)
            {
                foreach (var list in Lists)
                {
                    list.SetEntries(new DiplomacyDetail[0]);
                }
            }
        };
    }

    public void PickFriend()
    {
        Pick(true);
    }

    public void PickFoe()
    {
        Pick(false);
    }

    private void Pick(bool friend)
    {
        UIViewManager.Instance.ShowAlliancePicker(
            GarnetecLocalization.GetFormattedValue(friend ? "ui.diplomacy.pick_friend" : "ui.diplomacy.pick_foe"),
            record =>
            {
                // Builds each picker row from the prefab and tags it with the record and with the
                // status this picker would set.
                var result = (GameObject)Instantiate(SearchResultPrefab);
                UIAllianceSearchDiplomacyEntry entry = result.GetComponent<UIAllianceSearchDiplomacyEntry>();
                entry.Record = record;
                entry.IntendedStatus = friend ? DiplomacyStatusType.FRIEND : DiplomacyStatusType.FOE;

                return result;
            },
            record =>
            {
                // A non-null record opens a confirmation and the callback returns false; a null
                // record returns true.
                if (record != null)
                {
                    UIViewManager.Instance.ShowModalConfirmation(
                        GarnetecLocalization.GetFormattedValue("ui.diplomacy.confirm_title"),
                        GarnetecLocalization.GetFormattedValue(friend ? "ui.diplomacy.confirm_friend_body" : "ui.diplomacy.confirm_foe_body", record.Name),
                        confirm =>
                        {
                            if (confirm)
                            {
                                var selectedType = friend ? DiplomacyStatusType.FRIEND : DiplomacyStatusType.FOE;
                                GameApi.Instance.SetDiplomacyStatus(record.Id, selectedType).watch().OnFinished += delegate(bool success)
                                {
                                    if (success)
                                    {
                                        // The key ends with the enum name, e.g. FRIEND gives
                                        // "ui.diplomacy.confirmation_FRIEND". The picker is hidden
                                        // only on success, so it stays open after a failure.
                                        UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.diplomacy.confirmation_" + selectedType));
                                        UIViewManager.Instance.AlliancePicker.Hide();
                                    }
                                };
                            }
                        });
                    return false;
                }
                return true;
            });
    }
}
