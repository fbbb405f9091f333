/*
 * One row of the event history. Initialize stores the event data, fills the name and expiry labels
 * and builds a highscore table from the event's entries. ShowHighscore opens the full highscore
 * view for the same event.
 */
using UnityEngine;
using static CALTAVIA.Network.Messages.GameEventHistory;
using CALTAVIA.Network.Objects;

public class UIEventHistoryEntry : MonoBehaviour
{
    public UILabel EventNameLabel;
    public UILabel ExpiredAtLabel;
    public UITable HighscoreTable;
    public EnvelopContent Envelope;
    public GameObject HighscorePrefabPlayer;
    public GameObject HighscorePrefabAlliance;


    EventData CurrentData;
    
    /// <summary>
    /// Read by UIEventHistory's custom sort to order the rows.
    /// </summary>
    public long DateExpired {
        get {
            return CurrentData.End;
        }
    }
    
    public void Initialize(EventData data)
    {
        CurrentData = data;
        EventDefinition ev = GameMetaData.FindEvent(data.EventKey);
        
        ExpiredAtLabel.text = NumberFormatter.DurationApprox(data.End);
        EventNameLabel.text = GarnetecLocalization.GetFormattedValue("events." + data.EventKey);

        // The entry prefab is chosen per entry from the event class: alliance events use the
        // alliance row, all others use the player row.
        foreach (GameEventHighscoreEntry entry in data.ValuesAsEntries) {
            if (data.EventClass == GameEventClassType.alliance) {
                HighscoreTable.AddChildPrefab<UIHighscoreEntryAlliance>(HighscorePrefabAlliance).Initialize(entry);
            } else {
                HighscoreTable.AddChildPrefab<UIHighscoreEntry>(HighscorePrefabPlayer).Initialize(entry);
            }
        }
        // The table is laid out before the envelope is computed, so the envelope fits the added
        // entries.
        HighscoreTable.Reposition();
        Envelope.Execute();
    }


    public void ShowHighscore()
    {
        UIViewManager.Instance.ShowEventHighscore(CurrentData.Id, CurrentData.EventClass, CurrentData.EventKey);
    }
}
