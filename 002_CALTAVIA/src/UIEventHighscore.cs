/*
 * Shows the highscore list of one event. Initialize resets the table, records the current event
 * and class and requests scores from GameApi. The OnEventHighscore subscription then fills the
 * table as responses arrive, using the alliance or single-player prefab by event class.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using System.Collections.Generic;

public class UIEventHighscore : MonoBehaviour
{
    public UITable HighscoreTable;
    public GameObject HighscorePrefabSingle;
    public GameObject HighscorePrefabAlliance;
    public UILabel Subtitle;
    public GameObject EmptyLabel;

    GameEventClassType CurrentType;
    long CurrentEventId;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so responses reach the object for its
        // whole lifetime.
        GameApi.Instance.OnEventHighscore += OnEventHighscore;
    }

    void OnDestroy()
    {
        GameApi.Instance.OnEventHighscore -= OnEventHighscore;
    }

    /// <summary>
    /// Every response is appended, so the table must be cleared before a new request; responses
    /// for any event other than the current one are ignored.
    /// </summary>
    void OnEventHighscore(long eventId, IEnumerable<GameEventHighscoreEntry> entries)
    {
        if (eventId != CurrentEventId) {
            return;
        }
        foreach (GameEventHighscoreEntry entry in entries) {
            if (CurrentType == GameEventClassType.alliance) {
                HighscoreTable.AddChildPrefab<UIHighscoreEntryAlliance>(HighscorePrefabAlliance).Initialize(entry);
            } else {
                HighscoreTable.AddChildPrefab<UIHighscoreEntry>(HighscorePrefabSingle).Initialize(entry);
            }
            if (EmptyLabel.activeSelf) {
                EmptyLabel.SetActive(false);
            }
        }
    }

    public void Initialize(long eventId, GameEventClassType type, string subtitle)
    {
        // The empty label stays visible until a response brings at least one entry.
        EmptyLabel.SetActive(true);
        HighscoreTable.ClearContent();
        // Set before the request so the response for this event passes the id check.
        CurrentEventId = eventId;
        CurrentType = type;
        GameApi.Instance.GetEventHighscore(eventId);
        Subtitle.text = GarnetecLocalization.GetFormattedValue("events." + subtitle);
    }
}
