/*
 * Lists past events. Showing the content clears the table and requests the history, and each
 * response adds one UIEventHistoryEntry per event before a delayed reposition.
 */
using UnityEngine;
using static CALTAVIA.Network.Messages.GameEventHistory;

public class UIEventHistory : MonoBehaviour
{
    public UITable HistoryTable;
    public GameObject HistoryEntryPrefab;

    void Start ()
    {
        GameApi.Instance.OnEventHistory += OnEventHistory;
        // Orders entries by expiry, latest first; when a has a later DateExpired than b, the
        // comparer returns -1 and a goes first.
        HistoryTable.onCustomSort += (a, b) => a.GetComponent<UIEventHistoryEntry>().DateExpired <= b.GetComponent<UIEventHistoryEntry>().DateExpired ? 1 : -1;
    }
    
    void OnDestroy()
    {
        GameApi.Instance.OnEventHistory -= OnEventHistory;
    }

    void OnShowContent()
    {
        HistoryTable.ClearContent();
        GameApi.Instance.GetEventHistory();
    }
    
    void OnEventHistory(EventData[] history)
    {
        foreach (EventData eventData in history)
        {
            HistoryTable.AddChildPrefab<UIEventHistoryEntry>(HistoryEntryPrefab).Initialize(eventData);
        }
        HistoryTable.DelayedReposition();
    }

}
