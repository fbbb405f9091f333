/*
 * Lists blocked players in an NGUI table, with one entry per blacklist item, newest first. The
 * list is rebuilt on start, on enable and whenever the game API reports a blacklist change.
 */
using System;
using System.Collections.Generic;
using static CALTAVIA.Network.Messages.Blacklist;
using UnityEngine;

public class UIBlacklist : MonoBehaviour {
    public UIScrollView ScrollView;
    public UITable Table;
    public GameObject EntryPrefab;

    private void Start() {
        Table.onReposition = ScrollView.ResetPosition;
        // Sorts by Date descending, then by Id ascending when dates are equal. For example,
        // entries dated 5 and 9 put the 9 first, and two entries dated 9 with Ids 3 and 1 put Id 1
        // first.
        Table.onCustomSort = (x, y) => {
            var ex = x.GetComponent<UIBlacklistEntry>();
            var ey = y.GetComponent<UIBlacklistEntry>();
            var diff = Math.Sign(ey.Date - ex.Date);
            return diff != 0 ? diff : Math.Sign(ex.Id - ey.Id);
        };

        GameApi.Instance.OnBlacklistUpdated += RefreshTable;
        RefreshTable();
    }

    private void OnDestroy() {
        GameApi.Instance.OnBlacklistUpdated -= RefreshTable;
    }

    private void OnEnable() {
        RefreshTable();
    }

    private void RefreshTable() {
        Table.ClearContent();

        foreach (KeyValuePair<long, BlockedMetaData> kv in GameApi.Instance.Blacklist) {
            var go = NGUITools.AddChild(Table.gameObject, EntryPrefab).GetComponent<UIBlacklistEntry>();
            go.Id = kv.Key;
            go.Name = kv.Value.Name;
            go.Date = kv.Value.Date;
        }

        Table.Reposition();
    }
}
