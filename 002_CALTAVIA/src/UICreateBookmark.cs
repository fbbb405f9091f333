/*
 * Lets the player bookmark a map tile or share it with their alliance. Initialize must run first.
 * It stores the coordinates and world id that SaveBookmark sends, shows either the add form or a
 * notice that the tile is already bookmarked, and prefills the name from the currently selected
 * tile info. SharePosition checks that the player is in an alliance and that the tile type is
 * allowed, then Share posts the tile info to the alliance. On a resource-like tile where a troop
 * is harvesting, Share first asks for that troop's info so it can lower the shared value before
 * posting.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using UnityEngine;

/// <summary>
/// Popup for adding a new bookmark
/// </summary>
public class UICreateBookmark : MonoBehaviour
{
    public UILabel Label;
    public UIInput InputString;
    /// <summary>
    /// Tile types that SharePosition accepts. Start replaces this with a fixed list, so any values
    /// set in the inspector are overwritten.
    /// </summary>
    public List<TileType> ValidShareTypes;

    /// <summary>
    /// Set only by Initialize and read by SaveBookmark, so a save made before Initialize sends the
    /// default zeros.
    /// </summary>
    private int CurrentX;
    private int CurrentY;
    private int CurrentWorldId;

    public UILabel IsAlreadyBookmarkedLabel;
    public GameObject AddBookmarkForm;

        void Start()
        {
            ValidShareTypes = new List<TileType>
            {
                TileType.Alliance,
                TileType.Enemy,
                TileType.Neutral,
                TileType.Package,
                TileType.PveAlliance,
                TileType.PveAllianceDefeated,
                TileType.Resource,
                TileType.Junkyard,
                TileType.Self
            };
        }

    public void Initialize(int x, int y, int worldId = 0)
    {
        CurrentX = x;
        CurrentY = y;
        CurrentWorldId = worldId;
        Label.text = string.Format("X: {0} Y: {1} S:{2}", CurrentX, CurrentY, CurrentWorldId);
        // Only x and y are passed to the lookup; the world id plays no part in detecting an
        // existing bookmark.
        var existingBookmark = GameApi.Instance.GetBookmarkByCoords(x, y);
        if (existingBookmark != null)
        {
            // The add form and the already-bookmarked label are toggled as a pair, so exactly one
            // of them is visible.
            AddBookmarkForm.SetActive(false);
            IsAlreadyBookmarkedLabel.enabled = true;
            IsAlreadyBookmarkedLabel.text = GarnetecLocalization.GetFormattedValue("ui.bookmarks.already_bookmarked", existingBookmark.Name);
        }
        else
        {
            AddBookmarkForm.SetActive(true);
            IsAlreadyBookmarkedLabel.enabled = false;
        }

        // auto-guess a name: <type> <level>
        //  eg.  "Codaline 4"
        if (UIWorldMapHandler.CurrentInfo != null)
        {
            InputString.value = string.Format("{0} {1}", UIWorldInfoBox.CurrentInfoTitle, UIWorldMapHandler.CurrentInfo.GetLevel());
        }
        else
        {
            InputString.value = String.Empty;
        }
    }

    public void SaveBookmark()
    {
        // The success flag is ignored, so the view closes once the request finishes, even when the
        // save failed.
        UIViewManager.Instance.WatchRequest(
            GameApi.Instance.AddBookmark(InputString.value, CurrentX, CurrentY, CurrentWorldId)).OnFinished +=
            success =>
            {
                var view = NGUITools.FindInParents<UIView>(gameObject);
                view.Hide();
            };
    }

    public void SharePosition()
    {
        var apiClient = GameApi.Instance;
        var tileProvider = UIWorldMapHandler.CurrentInfo;

        // A player outside an alliance only gets a notification; nothing is sent and the view
        // stays open.
        if (!apiClient.IsInAlliance)
        {
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.chat_noalliance"));
            return;
        }

        // With no tile info selected, nothing happens and no message is shown.
        if (tileProvider != null)
        {
            if (ValidShareTypes.Contains(tileProvider.GetTileType()))
            {
                // The view hides as soon as Share starts. The post itself, and any troop lookup
                // before it, finishes later in callbacks.
                Share(tileProvider);
                var view = NGUITools.FindInParents<UIView>(gameObject);
                view.Hide();
            }
            else
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.share_wrong_type"));
            }
        }
    }

    private void Share(ITileInfoProvider tile)
    {
        var api = GameApi.Instance;
        // The power value last received by the info box is passed in with the tile provider to
        // build the shareable info.
        var info = SharableWorldTileInformation.CreateFromProvider(tile, UIWorldInfoBox.LastPowerValueReceived);

        var sendImmediately = true;
        MapTroop troop = null;
        
        //If the selected object is a troop we need to remove it's current resource count from the value
        if (info.Tile == TileType.Resource || info.Tile == TileType.Junkyard || info.Tile == TileType.PveAllianceDefeated)
        {
            // Only these three tile types look for an idling troop on the same coordinates. A
            // troop in any state other than harvesting leaves sendImmediately true, so the value
            // is shared unchanged.
            troop = WorldMapTroops.GetIdlingTroopOnCoord(tile.GetX(), tile.GetY());
            if (troop != null && troop.State == ActionType.HARVESTING)
            {
                sendImmediately = false;
            }
        }

        // send serializes info at the moment it runs, so any change the troops handler makes to
        // info.Value before then is included in the post.
        InvokeMe send = () =>
        {
            var request = api.PostLocation("alliance", info.ToJson());
            UIViewManager.Instance.WatchRequest(request).OnFinished += (success) =>
            {                
                if (success)
                    UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.share_submitted"));
            };
        };
        
        // Removes the share the troop has already gathered. For example, ResourceCapacity 1000 and
        // CurrentProgress 0.25 lower Value by 250. Only the event for this troop's march id with
        // action HARVESTING counts.
        GameApi.TroopsInfoHandler onTroopsInfo = delegate(TroopsInfo.EventData info1)
        {
            if (info1.Id == troop.MarchId && info1.Action == "HARVESTING")
            {
                info.Value -= Mathf.RoundToInt(info1.ResourceCapacity*troop.CurrentProgress);
            }
        };

        if (sendImmediately)
        {
            send();
        }
        else
        {
            Debug.Log("UICreateBookmark adding onTroopsInfo " + onTroopsInfo);
            // The handler is subscribed before the request is made, so the troops info event that
            // the response raises can adjust the value first.
            GameApi.Instance.OnTroopsInfo += onTroopsInfo;

            api.GetTroopsInfo(troop.MarchId).watch().OnFinished += success =>
            {       
                Debug.Log("UICreateBookmark removing onTroopsInfo " + onTroopsInfo);
                // The handler is removed when the request finishes. Both branches then call send,
                // so a failed lookup still shares the unadjusted value.
                GameApi.Instance.OnTroopsInfo -= onTroopsInfo;

                if (success)
                {
                    //Success, go ahead and send info
                    send();
                }
                else
                {
                    //Failed, will send data anyways
                    send();
                }
            };
        }
    }

    /// <summary>
    /// Callback type with no parameters, used for send.
    /// </summary>
    private delegate void InvokeMe();
}
