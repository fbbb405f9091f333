/*
 * Lists the accepted outgoing blackmailing relations of one alliance. Setting AllianceId starts a
 * reload: the table is cleared, OnData is subscribed to BlackmailingRelations events, and a
 * relations request is sent. The subscription ends when that request finishes or when the object
 * is destroyed.
 */
using CALTAVIA.Network.Messages;
using UnityEngine;

public class UIAllianceBlackmailedList : MonoBehaviour
{
    public UILabel TitleLabel;
    public UIScrollView Scrollview;
    public UITable Table;
    public GameObject Prefab;

    private long _AllianceId;
    /// <summary>
    /// True only while OnData is subscribed, so RemoveListener never unsubscribes twice.
    /// </summary>
    private bool Loading = false;

    public long AllianceId
    {
        set
        {
            _AllianceId = value;
            LoadData();
        }
        get
        {
            return _AllianceId;
        }
    }

    void Awake()
    {
        // Every table reposition resets the scroll view to its start.
        Table.onReposition = Scrollview.ResetPosition;
        TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.blackmailed_title", 0, 20);
    }

    private void LoadData()
    {
        TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.blackmailed_title", 0, 20);

        // Dropping any earlier subscription first keeps OnData attached only once when AllianceId
        // is set again during a load.
        RemoveListener();
        Table.ClearContent();
        Loading = true;
        BlackmailingRelations.OnEvent += OnData;
        var request = GameApi.Instance.BlackmailingGetRelations(AllianceId, false, true).watch();
        request.OnFinished += (success) =>
        {
            RemoveListener();
        };
    }

    void OnData(BlackmailingRelations data)
    {
        int size = 0;
        foreach (var r in data.Data)
        {
            // Only rows with Accepted set and Kind equal to out are added and counted in the
            // title.
            if (r.Accepted && r.Kind == "out")
            {
                var go = NGUITools.AddChild(Table.gameObject, Prefab);
                go.SetActive(true);
                go.GetComponent<UILabel>().text = r.Label + " (" + r.Tax + "%)";
                size++;
            }
        }
        Table.Reposition();
        TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.blackmailed_title", size, 20);
    }

    private void RemoveListener()
    {
        if (Loading)
        {
            BlackmailingRelations.OnEvent -= OnData;
            Loading = false;
        }
    }

    void OnDestroy()
    {
        RemoveListener();
    }

}
