/*
 * Most-wanted list: ShowGlobal and ShowNear clear the table, switch the tab highlight and request
 * a list. The event handler then fills the table with one entry per result.
 */
using CALTAVIA.Network.Messages;
using System.Collections.Generic;
using UnityEngine;

public class UIMostWanted : MonoBehaviour
{

    public UITable Table;

    public GameObject Prefab;

    public UITabButton TabGlobal;

    public UITabButton TabUser;

    public UIWatchRequest Watcher;

    void Start()
    {
        GameApi.Instance.OnMostWantedList += GameApi_Instance_OnMostWantedList;

        ShowGlobal();
    }

    void OnDestroy()
    {
        GameApi.Instance.OnMostWantedList -= GameApi_Instance_OnMostWantedList;
    }

    void OnViewShow()
    {
        ShowGlobal();
    }

    /// <summary>
    /// For a coequal (nearby) list, the player's own entry is left out and no rank is shown.
    /// Otherwise each entry shows its 1-based position.
    /// </summary>
    void GameApi_Instance_OnMostWantedList(IEnumerable<MostWantedList.MostWantedEntry> entries, bool coequal)
    {
        Table.ClearContent();

        var rank = 1;

        foreach (var entry in entries)
        {
            if (coequal)
            {
                if (entry.Id != GameApi.Instance.PlayerId)
                {
                    Table.AddChildPrefab<UIMostWantedEntry>(Prefab).Initialize(entry);
                }
            }
            else
                Table.AddChildPrefab<UIMostWantedEntry>(Prefab).Initialize(entry, rank);
            
            // Increments for every entry. Its value is only used in the ranked branch.
            rank++;
        }

        Table.DelayedReposition();
    }

    public void ShowGlobal()
    {
        Table.ClearContent();

        TabUser.SetButtonAsInactive();
        TabGlobal.SetButtonAsActive();

        // The watcher tracks the request; the rows arrive through the OnMostWantedList event.
        Watcher.Watch(GameApi.Instance.GetMostWantedList(false));
    }

    public void ShowNear()
    {
        Table.ClearContent();

        TabUser.SetButtonAsActive();
        TabGlobal.SetButtonAsInactive();

        Watcher.Watch(GameApi.Instance.GetMostWantedList(true));
    }
}
