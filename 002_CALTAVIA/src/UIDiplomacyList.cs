/*
 * One column of the diplomacy screen, for friends or foes depending on Friend. UIDiplomacy drives
 * it: OnLoading shows a loading label, and SetEntries rebuilds the grid with one entry per detail
 * or shows "no entries" when there are none. The add button is shown only to a leader or co-leader
 * and is checked again on each alliance status change until the object is destroyed.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIDiplomacyList : MonoBehaviour
{
    public bool Friend;
    public UIDiplomacyIcon Icon;
    public UIGrid Grid;
    public UIScrollView ScrollView;
    public GameObject EntryPrefab;
    public GameObject AddButton;
    public UILabel StatusLabel;

    void Start()
    {
        Icon.Status = Friend ? DiplomacyStatusType.FRIEND : DiplomacyStatusType.FOE;
        GameApi.Instance.OnAllianceStatusChange += GameApi_Instance_OnAllianceStatusChange;
        OnRoleUpdated();
    }

    void OnDestroy()
    {
        GameApi.Instance.OnAllianceStatusChange -= GameApi_Instance_OnAllianceStatusChange;
    }

    public void OnLoading()
    {
        StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.loading");
        StatusLabel.gameObject.SetActive(true);
    }

    public void SetEntries(IEnumerable<DiplomacyDetail> entries)
    {
        // The scroll is reset before clearing and again after the entries are added, so it fits
        // the new content.
        ScrollView.ResetPosition();
        Grid.ClearContent();
        // The entries are counted here because an IEnumerable has no Count.
        var count = 0;
        foreach (var entry in entries)
        {
            var newEntry = NGUITools.AddChild(Grid.gameObject, EntryPrefab);
            newEntry.GetComponent<UIDiplomacyListEntry>().Detail = entry;
            count ++;
        }
        ScrollView.ResetPosition();
        if (count > 0)
        {
            StatusLabel.gameObject.SetActive(false);
        }
        else
        {
            StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.no_entries");
            StatusLabel.gameObject.SetActive(true);
        }
    }

    public void OnRoleUpdated()
    {
        if (GameApi.Instance.IsInAlliance && (GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER || GameApi.Instance.Alliance.Role == AllianceRoleType.CO_LEADER))
        {
            AddButton.SetActive(true);
        }
        else
        {
            AddButton.SetActive(false);
        }
    }

    private void GameApi_Instance_OnAllianceStatusChange(AllianceStatus status)
    {
        OnRoleUpdated();
    }


}
