/*
 * Lists bookmarks or junkyards in one table, with two tab sprites to switch between them. The list
 * is rebuilt on start, on each mode change and when the game API reports a bookmark added or
 * removed. Deleting takes two steps. An entry calls RequestDelete, which stores the id and shows
 * the confirmation view. ConfirmDelete then sends the removal for that stored id and hides the
 * view when the request finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public class UIBookmarkView : MonoBehaviour {
    public UISprite BookmarksButton;
    public UISprite JunkyardsButton;

    public enum ModesType {
        Bookmarks,
        Junkyards
    }

    private ModesType Mode;

    public UITable BookmarkTable;
    public GameObject BookmarkPrefab;

    public UIView ConfirmDeleteView;
    /// <summary>
    /// The id waiting for confirmation, or -1 when nothing is marked.
    /// </summary>
    private long MarkedForDeletion;


    void ToggleSprite(UISprite sprite, bool enable) {
        // The active tab gets the highlighted sprite, and the inactive one a transparent sprite.
        sprite.spriteName = !enable ? "transparent" : "ui_tab_active";
    }

	// Use this for initialization
	void Start () {
        Mode = ModesType.Bookmarks;
        ToggleSprite(BookmarksButton, true);
        ToggleSprite(JunkyardsButton, false);
        MarkedForDeletion = -1;
        RefreshBookmarkList();
        GameApi.Instance.OnBookmarkAdded += OnBookmarkAdded;
        GameApi.Instance.OnBookmarkRemoved += OnBookmarkRemoved;
    }

    void OnDestroy() {
        GameApi.Instance.OnBookmarkAdded -= OnBookmarkAdded;
        GameApi.Instance.OnBookmarkRemoved -= OnBookmarkRemoved;        
    }

    void OnBookmarkRemoved(PlayerBookmark bookmark) {
        RefreshBookmarkList();
    }

    void OnBookmarkAdded(PlayerBookmark bookmark) {
        RefreshBookmarkList();
    }

    void RefreshBookmarkList() {
        BookmarkTable.ClearContent();

        // In bookmark mode every stored bookmark gets an entry; otherwise every known junkyard
        // does. This view refreshes the junkyard list only on a mode change.
        if (Mode == ModesType.Bookmarks) {
            foreach (KeyValuePair<long, PlayerBookmark> kv in GameApi.Instance.Bookmarks) {
                UIBookmarkEntry entry = BookmarkTable.AddChildPrefab<UIBookmarkEntry>(BookmarkPrefab);
                entry.Initialize(kv.Value);
            }
        }
        else {
            foreach (Junkyard j in GameApi.Instance.Junkyards) {
                UIBookmarkEntry entry = BookmarkTable.AddChildPrefab<UIBookmarkEntry>(BookmarkPrefab);
                entry.Initialize(j);
            }
        }
    }


    public void SetModeBookmarks() {
        SetMode(ModesType.Bookmarks);
    }


    public void SetModeJunkyards() {
        SetMode(ModesType.Junkyards);
    }

    public void SetMode(ModesType mode) {
        // Picking the mode already shown does nothing, so the list is not rebuilt.
        if (mode != Mode) {
            Mode = mode;
            if (Mode == ModesType.Bookmarks) {
                ToggleSprite(BookmarksButton, true);
                ToggleSprite(JunkyardsButton, false);
            }
            else {
                ToggleSprite(BookmarksButton, false);
                ToggleSprite(JunkyardsButton, true);
            }
            RefreshBookmarkList();
        }
    }

    public void RequestDelete(long id) {
        
        MarkedForDeletion = id;

        ConfirmDeleteView.Show(false);
    }

    public void ConfirmDelete() {
        UIViewManager.Instance.WatchRequest(GameApi.Instance.RemoveBookmark(MarkedForDeletion)).OnFinished += success => {
            // The mark is reset and the view hidden whether or not the removal succeeded.
            MarkedForDeletion = -1;
            ConfirmDeleteView.Hide();
        };
    }


}
