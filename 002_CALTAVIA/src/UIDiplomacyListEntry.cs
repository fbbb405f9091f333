/*
 * One row of a diplomacy list, showing the alliance tag and name from Detail. Detail must be set
 * before Start runs; UIDiplomacyList sets it right after AddChild. The remove button is shown only
 * to a leader or co-leader and is checked again on each alliance status change. DeleteEntry sets
 * the status to NONE and notifies on success; this class does not remove the row.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIDiplomacyListEntry : MonoBehaviour
{
    public UILabel TagLabel;
    public UILabel NameLabel;
    public DiplomacyDetail Detail;
    public GameObject RemoveButton;

    void Start()
    {
        TagLabel.text = Detail.Tag;
        NameLabel.text = Detail.Name;
        GameApi.Instance.OnAllianceStatusChange += GameApi_Instance_OnAllianceStatusChange;
        OnRoleUpdated();
    }

    void GameApi_Instance_OnAllianceStatusChange(AllianceStatus status)
    {
        OnRoleUpdated();
    }

    void OnDestroy()
    {
        GameApi.Instance.OnAllianceStatusChange -= GameApi_Instance_OnAllianceStatusChange;
    }

    public void DeleteEntry()
    {
        GameApi.Instance.SetDiplomacyStatus(Detail.Id, DiplomacyStatusType.NONE).watch().OnFinished += success =>
        {
            if (success)
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.diplomacy.confirmation_NONE"));
            }
        };
    }

    public void OnRoleUpdated()
    {
        if (GameApi.Instance.IsInAlliance && (GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER || GameApi.Instance.Alliance.Role == AllianceRoleType.CO_LEADER))
        {
            RemoveButton.SetActive(true);
        }
        else
        {
            RemoveButton.SetActive(false);
        }
    }
}
