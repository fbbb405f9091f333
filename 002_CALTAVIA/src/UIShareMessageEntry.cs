/*
 * Renders a chat entry that shares a map tile and lets the player jump to it. InitializeShareData
 * fills the name, level, icon and remaining-amount labels from the message's SharedCoordInfo,
 * choosing the texts by tile type. It also appends the world id to the coordinates when that id is
 * positive. Each frame, Update tints the coordinates by whether they convert and whether they
 * match the tile selected on the world map, and ClickShareEntry jumps to them.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;

public class UIShareMessageEntry : UIChatEntry {

    public UISprite ResourceIcon;
    public UILabel ResourceLeft;
    public UILabel LabelCoords;

    private SharableWorldTileInformation CurrentInfo;

    public void InitializeShareData(ChatMessage message) {
        CurrentInfo = message.SharedCoordInfo;
        SenderTime = message.SenderTime;

        LabelAlliance.text = GarnetecLocalization.GetFormattedValue("ui.shared_by_name", message.Sender.Label);
        LabelTextMessage.text = GarnetecLocalization.GetFormattedValue("ui.info_level", CurrentInfo.Level);    
        // Resource tiles and defeated PvE alliance tiles share the remaining-amount layout with
        // junkyards. Only the name key differs, e.g. ui.selected_Resource_ plus the resource name.
        if (CurrentInfo.Tile == TileType.Resource || CurrentInfo.Tile == TileType.PveAllianceDefeated) {
            ResourceLeft.text = GarnetecLocalization.GetFormattedValue("ui.shared_resource_left", NumberFormatter.Number(CurrentInfo.Value));
            ResourceIcon.spriteName = UIDefinitions.GetResourceIcon(CurrentInfo.Resource);
            LabelName.text = GarnetecLocalization.GetFormattedValue("ui.selected_Resource_" + CurrentInfo.Resource.ToString());
        } else if (CurrentInfo.Tile == TileType.Junkyard) {
            ResourceLeft.text = GarnetecLocalization.GetFormattedValue("ui.shared_resource_left", NumberFormatter.Number(CurrentInfo.Value));
            ResourceIcon.spriteName = UIDefinitions.GetResourceIcon(CurrentInfo.Resource);
            LabelName.text = GarnetecLocalization.GetFormattedValue("ui.selected_Junkyard_" + CurrentInfo.Resource.ToString());
        } else if (CurrentInfo.Tile == TileType.Neutral) {
            // Neutral tiles show their own name and clear the level text set above.
            LabelName.text = CurrentInfo.Name;
            ResourceLeft.text = GarnetecLocalization.GetFormattedValue("ui.selected_Neutral");
            LabelTextMessage.text = string.Empty;
            ResourceIcon.spriteName = "action_camp";
        } else if (CurrentInfo.Tile == TileType.Package) {
            LabelName.text = GarnetecLocalization.GetFormattedValue("ui.resource_" + CurrentInfo.Resource.ToString());
            // The key is ui.selected_ plus the tile type and the resource name. It is followed by
            // a text for the package level, e.g. ui.package_level_3 for level 3.
            ResourceLeft.text = GarnetecLocalization.GetFormattedValue("ui.selected_" + (CurrentInfo.Tile == TileType.PveAllianceDefeated ? TileType.PveAllianceDefeated : TileType.Package) + "_" + CurrentInfo.Resource.ToString());
            ResourceLeft.text += " "+GarnetecLocalization.GetFormattedValue("ui.package_level_"+CurrentInfo.Level.ToString());
            ResourceIcon.spriteName = UIDefinitions.GetResourceIcon(CurrentInfo.Resource);
        } else  if (CurrentInfo.Tile == TileType.PveAlliance){
            LabelName.text = GarnetecLocalization.GetFormattedValue("ui.selected_PveAlliance");
            ResourceLeft.text = GarnetecLocalization.GetFormattedValue("ui.shared_resource_left", CurrentInfo.Percentage + " %");
            ResourceIcon.spriteName = "action_harvest";
		} else {
			// All other tile types show the owner's name, or a generic intruder name, with Value
			// as a number and a fixed icon.
			LabelName.text = (CurrentInfo.Intruder) ? GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name") : CurrentInfo.Name;
			ResourceLeft.text = NumberFormatter.Number(CurrentInfo.Value);
			ResourceIcon.spriteName = "Power";
		}
			LabelCoords.text = GarnetecLocalization.GetFormattedValue("ui.coord_short", CurrentInfo.X, CurrentInfo.Y);
        // A positive world id is shown after the coordinates, e.g. S: 7.
        if(CurrentInfo.WorldId > 0) {
            LabelCoords.text += " S: " +CurrentInfo.WorldId;
        }
    }

    void Update() {
        if(CurrentInfo != null) {
            int scrX = CurrentInfo.X;
            int scrY = CurrentInfo.Y;

            // The coordinates are converted first. Green marks the tile the world map has selected
            // and gray marks another tile. A failed conversion gives gray with every channel
            // halved, alpha included.
            if(GameApi.Instance.ToRealWorldCoords(CurrentInfo.X, CurrentInfo.Y, out scrX, out scrY, CurrentInfo.WorldId)) {

                if (UIWorldMapHandler.CurrentInfo != null && 
                    UIWorldMapHandler.CurrentInfo.GetX() == scrX && 
                    UIWorldMapHandler.CurrentInfo.GetY() == scrY) {
                    LabelCoords.color = Color.green;
                }else {
                    LabelCoords.color = Color.gray;
                }
            }else {
                LabelCoords.color = Color.gray * 0.5f;
            }
        }
    }
public void ClickShareEntry() {

        int scrX = 0;
        int scrY = 0;
        // Falls back to the stored coordinates when the conversion fails.
        if(GameApi.Instance.ToRealWorldCoords(CurrentInfo.X, CurrentInfo.Y, out scrX, out scrY, CurrentInfo.WorldId)) {
            UIViewManager.Instance.JumpToCoordinates(scrX, scrY, true, true);
        }else {
            UIViewManager.Instance.JumpToCoordinates(CurrentInfo.X, CurrentInfo.Y, true, true);
        }
    }
}
