/*
 * Shows one map location, either a player bookmark or a junkyard, with its coordinates, and jumps
 * the view there on click. A bookmark keeps its own world number when positive and otherwise uses
 * the current world. A junkyard always uses the current world, gets Id -1 and has no delete
 * button, so ClickRemove ignores it. Removal goes through the parent bookmark view, which asks for
 * confirmation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIBookmarkEntry : MonoBehaviour {
    public UILabel TitleLabel;
    public UILabel CoordLabel;
    public UIButton DeleteButton;

    public long Id;

    private int X;
    private int Y;
    private int W;


    public void Initialize(PlayerBookmark bookmark) {
        Id = bookmark.Id;
        TitleLabel.text = bookmark.Name;

        CoordLabel.text = string.Format("X: {0} Y: {1}", bookmark.X, bookmark.Y);
        X = bookmark.X;
        Y = bookmark.Y;
        // A W of 0 or less falls back to the current world. For example, W 0 on world 7 shows "S:
        // 7".
        if (bookmark.W > 0) {
            W = bookmark.W;
        }
        else {
            W = GameApi.Instance.WorldId;
        }

        CoordLabel.text = string.Format("X: {0} Y: {1} S: {2}", X, Y, W);

        // Story and goal bookmarks cannot be deleted from this entry.
        if(bookmark.Type == PlayerBookmark.BookmarkType.STORY || bookmark.Type == PlayerBookmark.BookmarkType.GOAL) {
            DeleteButton.gameObject.SetActive(false);
        }
    }


    public void Initialize(Junkyard bookmark) {
        Id = -1;

        TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.selected_Junkyard_" + bookmark.Type + "_level", bookmark.Level);
        CoordLabel.text = string.Format("X: {0} Y: {1}", bookmark.X, bookmark.Y);
        X = bookmark.X;
        Y = bookmark.Y;
        W = GameApi.Instance.WorldId;

        DeleteButton.gameObject.SetActive(false);
    }

    public void ClickGoto() {
        int newX = X, newY = Y;
        // The jump happens only if the conversion to real-world coordinates succeeds. It is first
        // reported as a client event carrying the converted coordinates.
        if (GameApi.Instance.ToRealWorldCoords(X, Y, out newX, out newY, W)) {
            GameApi.Instance.ClientEvent("bookmarkJump", new KeyValuePair<string, string>("x", newX.ToString()), new KeyValuePair<string, string>("y", newY.ToString()));
            UIViewManager.Instance.JumpToCoordinates(newX, newY, true, true);
        }
    }

    public void ClickShare() {
        if(Id > 0) {
        }
    }

    public void ClickRemove() {
        if (Id > 0) {
            NGUITools.FindInParents<UIBookmarkView>(gameObject).RequestDelete(Id);
        }
    }

}
