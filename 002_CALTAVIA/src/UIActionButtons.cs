/*
 * Handles the clicks of action buttons on the world map and in the base view. Each public handler
 * reads the current selection, held statically by UIWorldMapHandler or ClickableBaseBuilding, and
 * opens the matching view, modal or server request through UIViewManager and GameApi. Most
 * handlers first call CheckDisabled, which blocks the action and shows a localized notice whenever
 * DisabledReason is set. Separately, StartTween schedules SetupTween, which picks a target 70
 * units lower, and Update then eases the button toward that target each frame.
 */
using CALTAVIA;
using UnityEngine;
using Logger = DisableLogging.Logger;

//
// Description:
//      Triggers related action when clicking corresponding action button.
// 

public class UIActionButtons : MonoBehaviour
{
    /// <summary>
    /// When non-empty, every handler that calls CheckDisabled refuses to act. The value is appended
    /// to "ui.notification.disabled." to build the localization key, so a reason of "locked" looks
    /// up "ui.notification.disabled.locked".
    /// </summary>
    public string DisabledReason;

    // Click Sound
    public AudioClip ClickSound;

    /// <summary>
    /// Vector3.zero doubles as the "no target yet" marker, so Update leaves the button alone until
    /// SetupTween runs; a computed target of exactly zero would also read as unset.
    /// </summary>
    private Vector3 TargetPosition = Vector3.zero;

    private void Start()
    {
    }

    public void StartTween(float tweenDelay)
    {
        // Invoke finds SetupTween by its name as a string and waits tweenDelay seconds, so
        // renaming that method stops the tween without a compile error.
        Invoke("SetupTween", tweenDelay);
    }

    private void SetupTween()
    {
        // The offset is taken from wherever the button sits when the delay expires. A second
        // StartTween later shifts the target another 70 units down from that point.
        TargetPosition = transform.localPosition + new Vector3(0, -70f);
    }

    private void Update()
    {
        if (TargetPosition != Vector3.zero && transform.localPosition != TargetPosition)
        {
            // Each frame covers the fraction 15 * deltaTime of the remaining gap, which gives an
            // ease-out: at 60 fps that is 0.25 of the gap. If a frame takes longer than 1/15 s,
            // Lerp clamps t to 1 and the button snaps to the target. Unity compares Vector3 values
            // with a small tolerance, so the movement stops once the button is close enough.
            transform.localPosition = Vector3.Lerp(transform.localPosition, TargetPosition, 15f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Only plays ClickSound, and only if one is assigned; the actual actions live in the separate
    /// handler methods.
    /// </summary>
    private void OnClick()
    {
        if (ClickSound != null)
        {
            NGUITools.PlaySound(ClickSound);
        }
    }

    public void ClickAttack()
    {
        if (CheckDisabled()) return;

        var tileInfo = UIWorldMapHandler.CurrentInfo;
        if (tileInfo != null)
        {
            Logger.Log(tileInfo.GetTileType().ToString());

            // On a PvE tile, an idle troop that is neither the player's own nor allied takes
            // priority as the target. Its tile type then decides which branch below runs.
            if ((tileInfo.GetTileType() == TileType.Pve || tileInfo.GetTileType() == TileType.PveAllianceDefeated))
            {
                // go for moving troop instead, if present
                var troop = WorldMapTroops.GetIdlingTroopOnCoord(tileInfo.GetX(), tileInfo.GetY());
                if (troop != null && !troop.IsMine && !troop.IsAllied)
                {
                    tileInfo = troop;
                }
            }
        }

        if (tileInfo == null)
        {
            Logger.LogWarning("Clicked attack, but no building found.");
            return;
        }

        if (tileInfo.GetTileType() == TileType.PveAlliance)
        {
            if (GameApi.Instance.IsInAlliance)
            {
                // The coordinates come from tileInfo, but the tile type passed comes from
                // CurrentInfo.
                UIViewManager.Instance.ShowPrepareMarchView(MarchType.AttackPVE, tileInfo.GetX(), tileInfo.GetY(), UIWorldMapHandler.CurrentInfo.GetTileType());
            }
            else
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.notification.alliance_required"));
            }
        }
        else if (tileInfo.GetTileType() == TileType.Troop)
        {
            // Troops, resource-like tiles and unshielded enemies all go through the PvP confirm
            // path. It uses the current map coordinates and the target's alliance id. Tile types
            // that no branch lists do nothing.
            UIViewManager.Instance.ShowPrepareMarchViewConfirmBlackmailed(tileInfo.GetAllianceId(), MarchType.AttackPVP, UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY, tileInfo.GetTileType());
        }
        else if (tileInfo.GetTileType() == TileType.Resource || tileInfo.GetTileType() == TileType.Junkyard || tileInfo.GetTileType() == TileType.Package)
        {
            UIViewManager.Instance.ShowPrepareMarchViewConfirmBlackmailed(tileInfo.GetAllianceId(), MarchType.AttackPVP, UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY, tileInfo.GetTileType());
        }
        else if (tileInfo.GetTileType() == TileType.Enemy)
        {
            // A shielded enemy is refused with a notice before any march view opens.
            if (tileInfo.IsShielded())
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.denied_target_shielded"));
            }
            else
            {
                UIViewManager.Instance.ShowPrepareMarchViewConfirmBlackmailed(tileInfo.GetAllianceId(), MarchType.AttackPVP, UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY, tileInfo.GetTileType());
            }
        }
        else if (tileInfo.GetTileType() == TileType.Pve)
        {
            // Reached only for a PvE tile whose hostile troop check above found nothing to replace
            // tileInfo.
            UIViewManager.Instance.ShowPrepareMarchView(MarchType.AttackPVE, UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY, tileInfo.GetTileType());
        }
    }

    public void ClickHarvest()
    {
        if (CheckDisabled()) return;

        // A selected building takes precedence; a bare selected tile is handled further down as a
        // camp march.
        var harvestableBuilding = UIWorldMapHandler.SelectedBuilding;
        if (harvestableBuilding != null)
        {
            // Endgame resources require alliance membership. This check runs before the
            // own-alliance check, so an alliance-less player always gets this notice.
            if (harvestableBuilding.Type == CALTAVIA.Network.Messages.ResourceClass.ENDGAME && !GameApi.Instance.IsInAlliance)
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.endgame_noalliance"));
            }
            else if (harvestableBuilding.IsInOwnAlliance)
            {
                // A building held by the player's own alliance gets the guest-troops modal instead
                // of a harvest march.
                UIViewManager.Instance.ModalSendGuestTroops.Show();
            }
            else
            {
                // The tile type is read from CurrentInfo, so CurrentInfo must also be set whenever
                // a building is selected.
                UIViewManager.Instance.ShowPrepareMarchView(MarchType.Resource, harvestableBuilding.CoordX, harvestableBuilding.CoordY, UIWorldMapHandler.CurrentInfo.GetTileType());
            }
        }
        else
        {
            var harvestableTile = UIWorldMapHandler.SelectedTile;
            if (harvestableTile != null)
            {
                UIViewManager.Instance.ShowPrepareMarchView(MarchType.CampPosition, harvestableTile.CoordX, harvestableTile.CoordY, UIWorldMapHandler.CurrentInfo.GetTileType());
            }
        }
    }

    public void ShowBuildMenu()
    {
        // Dereferenced without a null check, so a base building must be selected. Every definition
        // in its slot's category is listed.
        var selectedBuilding = ClickableBaseBuilding.SelectedBuilding.Slot;
        Logger.Log("Show build menu, category: " + selectedBuilding.Category);

        UIViewManager.Instance.ShowBuildingListView(GameMetaData.FindAllBuildings(selectedBuilding.Category));
    }

    public void ClickCamp()
    {
        if (CheckDisabled()) return;

        var camper = UIWorldMapHandler.CurrentInfo;
        if (camper != null)
        {
            UIViewManager.Instance.ShowPrepareMarchView(MarchType.CampPosition, camper.GetX(), camper.GetY(), camper.GetTileType());
        }
    }

    public void ShowUpgradeMenu()
    {
        var selectedBuilding = ClickableBaseBuilding.SelectedBuilding;
        if (selectedBuilding != null)
        {
            Logger.Log("Show upgrade menu for: " + selectedBuilding.Slot.CurrentBuildingInstance.Definition.DisplayName + " level: " + selectedBuilding.Slot.CurrentBuildingInstance.Level);
            // Opens the view for the next level: a building at level 3 shows the level 4 upgrade.
            UIViewManager.Instance.ShowBuildingUpgradeView(selectedBuilding.Slot.CurrentBuildingInstance.Definition, selectedBuilding.Slot.CurrentBuildingInstance.Level + 1);
        }
        else
        {
            Logger.LogError("Cannot show upgrade menu. Clicked building is null.");
        }
    }

    public void ClickBuildingDestroy()
    {
        UIViewManager.Instance.ShowDemolishView();
    }

    public void ClickBuildingRecruit()
    {
        UIViewManager.Instance.ShowRecruitmentList();
    }

    public void ClickBuildingHospital()
    {
        // Toggle, so a second click closes the hospital view again.
        UIViewManager.Instance.HospitalView.Toggle();
    }

    public void ClickResearch()
    {
        UIViewManager.Instance.ResearchDetailView.Toggle();
    }

    public void ClickInfo()
    {
        if (CheckDisabled()) return;

        // Like ShowBuildMenu, this requires a selected base building.
        var selectedBuilding = ClickableBaseBuilding.SelectedBuilding.Slot;
        Logger.Log("Show info view for: " + selectedBuilding.CurrentBuildingInstance.Definition.name);
        UIViewManager.Instance.ShowBuildingInfoView(selectedBuilding.CurrentBuildingInstance);
    }

    public void ClickInfoEndgame()
    {
        if (CheckDisabled()) return;

        Logger.Log("Show endgame info view ");
        UIViewManager.Instance.EndgameInfoView.Show();
    }

    public void ClickTroopsInfoEndgame()
    {
        if (CheckDisabled()) return;

        UIViewManager.Instance.EndgameInfoTroopsView.Show();
        UIViewManager.Instance.EndgameInfoTroopsView.GetComponent<UIEndgameTroopsList>().Initialize();
    }

    /// <summary>
    /// Picks the rules text from the field's kind; a defeated singleplayer field gets its own body
    /// text. Junkyards and endgame goals open their own info views.
    /// </summary>
    public void ClickInfoPve()
    {
        if (CheckDisabled()) return;

        // Field kinds that no branch below lists do nothing.
        var field = UIWorldMapHandler.SelectedBuilding;
        if (field != null)
        {
            if (field.IsPveSingleplayerField)
            {
                if (field.IsPveDefeated)
                {
                    UIViewManager.Instance.ShowModal("ui.info_rules.pve.title", "ui.info_rules.pve.body.defeated");
                }
                else
                {
                    UIViewManager.Instance.ShowModal("ui.info_rules.pve.title", "ui.info_rules.pve.body");
                }
                
            }
            else if (field.IsPveAllianceField)
            {
                UIViewManager.Instance.ShowModal("ui.info_rules.alliance.title", "ui.info_rules.alliance.body");
            }
            else if (field.GetTileType() == TileType.Junkyard)
            {
                UIViewManager.Instance.JunkyardInfoView.Show(field);
            }
            else if (field.GetTileType() == TileType.EndgameGoal)
            {
                // Delegates to ClickInfoEndgame, which runs CheckDisabled a second time; that
                // check has already passed here.
                ClickInfoEndgame();
            }
        }
    }

    public void ClickShowDefenseUnits()
    {
        UIViewManager.Instance.ShowDefenseUnits();
    }

    public void AddBookmark()
    {
        // Uses the building's coordinates first, then the tile's; with neither selected, no
        // bookmark is added. This handler does not call CheckDisabled.
        if (UIWorldMapHandler.SelectedBuilding != null)
        {
            UIViewManager.Instance.AddBookmark(UIWorldMapHandler.SelectedBuilding.CoordX, UIWorldMapHandler.SelectedBuilding.CoordY);
        }
        else
        {
            if (UIWorldMapHandler.SelectedTile != null)
            {
                UIViewManager.Instance.AddBookmark(UIWorldMapHandler.SelectedTile.CoordX, UIWorldMapHandler.SelectedTile.CoordY);
            }
        }
    }

    public void ClickRecall()
    {
        if (CheckDisabled()) return;

        MapTroop troop = null;

        // find by SelectedTroop first, that is needed to disambiguate multiple troops on same tile (PvE/distant tiles)
        if (UIWorldMapHandler.SelectedTroop != null)
        {
            Logger.Log("Find by SelectedTroop");
            troop = UIWorldMapHandler.SelectedTroop;
        }
        else if (UIWorldMapHandler.SelectedTile != null)
        {
            Logger.Log("Find by world ClickableTile");
            troop = MapTroop.GetOwnIdlingTroopOnCoord(UIWorldMapHandler.SelectedTile.CoordX, UIWorldMapHandler.SelectedTile.CoordY);
        }
        else if (UIWorldMapHandler.SelectedBuilding != null)
        {
            Logger.Log("Find by world ClickableWorldBuilding");
            troop = MapTroop.GetOwnIdlingTroopOnCoord(UIWorldMapHandler.SelectedBuilding.CoordX, UIWorldMapHandler.SelectedBuilding.CoordY);
        }

        if (troop != null)
        {
            // These states count as stationary, so the recall request goes straight to the server
            // without a confirmation modal.
            if (troop.State == CALTAVIA.Network.Messages.ActionType.CAMPING
                || troop.State == CALTAVIA.Network.Messages.ActionType.HARVESTING
                || troop.State == CALTAVIA.Network.Messages.ActionType.STATIONED
                || troop.State == CALTAVIA.Network.Messages.ActionType.OCCUPYING)
            {
                // Instant recall if troop is not marching / moving
                GameApi.Instance.RecallTroops(troop.TroopsId);
            }
            else
            {
                // need to find PlayerTroop object in GameAPI, show modal
                foreach (var pair in GameApi.Instance.Troops)
                {
                    // Matches the map troop to GameApi's troop list by id. If nothing matches,
                    // nothing is shown and nothing is logged.
                    if (pair.Value.Id == troop.TroopsId)
                    {
                        UIViewManager.Instance.ShowRecallTroopsModal(pair.Value);
                        break;
                    }
                }
            }
        }
        else
        {
            Logger.Log("Tried to recall on map, but no troop found!");
        }
    }

    public void ClickRepair()
    {
        var selectedBuilding = ClickableBaseBuilding.SelectedBuilding.Slot;
        Logger.Log("Show repair menu, category: " + selectedBuilding.Category);

        // Opens the level 1 view of the first definition in the slot's category, so that category
        // needs at least one building definition.
        UIViewManager.Instance.ShowBuildingUpgradeView(GameMetaData.FindAllBuildings(selectedBuilding.Category)[0], 1);
    }

    public void ClickMarchBoost()
    {
        if (CheckDisabled()) return;

        UIUserInventoryList.Instance.RequestInput(ItemTypes.MarchSpeed, delegate(ItemDefinition itemUsed) {
            // The closure reads SelectedTroop when the item is chosen, not when the button was
            // clicked, so a troop must still be selected at that moment.
            GameApi.Instance.SpeedupTroops(UIWorldMapHandler.SelectedTroop.TroopsId, itemUsed.Key);

        });
    }

    public void ClickTeleportTo()
    {
        if (CheckDisabled()) return;

        // Without a current selection, CurrentX and CurrentY are not used and no teleport starts.
        if (UIWorldMapHandler.IsSelected)
        {
            UIViewManager.Instance.StartTeleport(UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY);
        }
    }

    public void ClickEnterOwnCity()
    {
        UIViewManager.Instance.ForceShowBaseView();
    }

    public void ClickSendReinforcements()
    {
        if (CheckDisabled()) return;

        UIViewManager.Instance.AllianceMemberListResources.Show();
    }

    public void ClickSendReinforcementsDirect()
    {
        if (CheckDisabled()) return;

        var building = UIWorldMapHandler.SelectedBuilding;
        if (building != null)
        {
            // Resources are addressed to the building's owner and coordinates, not to the current
            // player.
            UIViewManager.Instance.ShowSendResourcesView(building.OwnerName, building.PlayerId, building.GetX(), building.GetY());
        }
    }

    public void ClickPlayerInfo()
    {
        if (CheckDisabled()) return;

        MapTroop troop = null;
        var building = UIWorldMapHandler.SelectedBuilding;
        // A player building that is not an intruder wins. Otherwise the idle troop on the current
        // coordinates is tried; the assignment inside the condition keeps it for use in the call.
        if (building != null && building.IsPlayer && !building.IsIntruder())
        {
            UIViewManager.Instance.ShowUserInteractionMenu(building.PlayerId, building.OwnerName, false, building.AllianceId, building.FromWorldId);
        }
        else if ((troop = WorldMapTroops.GetIdlingTroopOnCoord(UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY)) != null && !troop.IsIntruder())
        {
            UIViewManager.Instance.ShowUserInteractionMenu(troop.OwnerId, troop.GetName(), false, troop.AllianceId, troop.WorldId);
        }
    }

    public void StartSpying()
    {
        if (CheckDisabled()) return;

        // A shielded target is refused outright, before any shield-loss prompt.
        if (UIWorldMapHandler.CurrentInfo.IsShielded())
        {
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.denied_target_shielded"));
        }
        else
        {
            UIViewManager.Instance.InterceptIfShielded(delegate(UIViewManager.ShieldLossOk result) {
                // A NO answer aborts. A YES answer opens the spy dialog with true; any other
                // answer opens it with false. The last argument to InterceptIfShielded is true
                // only for PvE tiles.
                if (result != UIViewManager.ShieldLossOk.NO)
                {
                    UIViewManager.Instance.ShowPrepareSpyDialog(result == UIViewManager.ShieldLossOk.YES);
                }
            }, UIWorldMapHandler.CurrentInfo.GetTileType() == TileType.Pve);
        }
    }

    public void ShowAgency()
    {
        UIViewManager.Instance.IncomingMarchesView.Show();
    }

    public void ShowWorkshop()
    {
        UIViewManager.Instance.WorkshopView.Show();
    }

    public void ShowVehicleEquipment()
    {
        var selectedBuilding = ClickableBaseBuilding.SelectedBuilding;
        // Passes the selected slot's building instance id; a base building must be selected.
        UIViewManager.Instance.ShowVehicleEquipmentView(selectedBuilding.Slot.CurrentBuildingInstance.Id);
    }

    bool CheckDisabled()
    {
        // A null or empty reason means the action is enabled. Otherwise the notice is shown and
        // true tells the caller to return at once.
        if (!string.IsNullOrEmpty(DisabledReason))
        {
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.notification.disabled." + DisabledReason));
            return true;
        }
        return false;
    }
}
