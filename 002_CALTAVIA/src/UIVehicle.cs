/*
 * Drives one vehicle slot of a UIPrepareMarchView. Refresh reads the building at VehicleSlotIndex
 * from GameApi and fills the name, level, state text, icon and equipment sprites from it. It
 * returns whether the slot's collider was left enabled, which tells the caller whether the vehicle
 * can be picked. The caller's predicate decides suitability only for vehicles that are neither
 * dispatched nor upgrading. SelectThisVehicle passes the stored VehicleId to the parent view.
 */
using System;
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIVehicle : MonoBehaviour
{
    public int VehicleSlotIndex;
    public int VehicleId;

    public Color DefaultColor;
    public Color DisabledColor;
    public Color UpgradingColor;
    public Color ReadyColor;

    public UILabel NameLabel;
    public UILabel StateLabel;
    public UILabel LevelLabel;
    public UITexture[] FlashingTextures;

    public UISprite[] SlotSprites; // Equipment front display
    public UI2DSprite IconSprite; // Vehicle icon


    public BoxCollider Collider;
    /// <summary>
    /// Indexed by the integer parsed from an equipped item's DisplayNameArgs[2], so it needs an
    /// entry for every value those items carry.
    /// </summary>
    public Color[] QualityColors;

    // Slot icons
    public Sprite SpriteSpeed;
    public Sprite SpriteResources;
    public Sprite SpriteTroops;

    public string VehicleType
    {
        get
        {
            // Looks the building up again on every read; an empty slot gives null.
            var building = GameApi.Instance.GetBuildingAtSlotId(this.VehicleSlotIndex);
            return building != null ? building.Definition.Id : null;
        }
    }


    /// <summary>
    /// The default color is all zero (transparent black), so calls that only pass false also clear
    /// the tint.
    /// </summary>
    public void SetFlashingIndicator(bool enabled, Color color = new Color())
    {
        foreach (var t in this.FlashingTextures)
        {
            t.enabled = enabled;
            t.color = color;
        }
    }

    public bool Refresh(Predicate<UIVehicle> isSuitable, TileType targetTileType = TileType.Blocked, MarchType marchType = MarchType.Resource)
    {
        var building = GameApi.Instance.GetBuildingAtSlotId(this.VehicleSlotIndex);
        if (building != null)
        {
            // VehicleId is only set here, so after the slot empties it keeps the previous
            // building's id.
            this.VehicleId = Convert.ToInt32(building.Id);
            this.NameLabel.text = building.Definition.DisplayName;
            
                
            this.IconSprite.alpha = 1;
            // A definition name outside these three leaves whatever sprite was shown before.
            if (building.Definition.name == "vehicle_resources") this.IconSprite.sprite2D = this.SpriteResources;
            else if (building.Definition.name == "vehicle_speed") this.IconSprite.sprite2D = this.SpriteSpeed;
            else if (building.Definition.name == "vehicle_troops") this.IconSprite.sprite2D = this.SpriteTroops;

            
            this.SetFlashingIndicator(false);
            this.LevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.building_label", GameApi.Instance.GetBuildingAtSlotId(this.VehicleSlotIndex).Level);

            // States are checked in a fixed order: dispatched wins over upgrading, and only a
            // vehicle that is neither is tested with isSuitable.
            if (!string.IsNullOrEmpty(building.Dispatched))
            {
                this.StateLabel.text = GarnetecLocalization.GetFormattedValue("ui.vehicle_dispatched");
                this.StateLabel.color = DisabledColor;
                this.SetFlashingIndicator(true, DisabledColor);
                this.Collider.enabled = false;
            }
            else if (building.IsUpgrading)
            {
                this.StateLabel.text = GarnetecLocalization.GetFormattedValue("ui.vehicle_upgrading");
                this.StateLabel.color = UpgradingColor;
                this.SetFlashingIndicator(true, UpgradingColor);
                this.Collider.enabled = false;
            }
            else
            {
                if (isSuitable(this))
                {
                    // The last argument is true for Resource or AttackPVP marches or an
                    // EndgameGoal target, so with the default arguments (Blocked, Resource) it is
                    // true.
                    this.StateLabel.text = GarnetecLocalization.GetFormattedValue("ui.unit_capacity", GameApi.Instance.GetEffectiveTroopsUnitCapacity(this.VehicleId, new string[0], (marchType == MarchType.Resource || marchType == MarchType.AttackPVP || targetTileType == TileType.EndgameGoal)));
                    this.StateLabel.color = ReadyColor;
                    // Ready vehicles turn the flashing textures off but still store ReadyColor in
                    // them.
                    this.SetFlashingIndicator(false, ReadyColor);
                    this.Collider.enabled = true;
                }
                else
                {
                    this.StateLabel.text = GarnetecLocalization.GetFormattedValue("ui.vehicle_inappropriate");
                    this.StateLabel.color = DisabledColor;
                    this.SetFlashingIndicator(true, DisabledColor);
                    this.Collider.enabled = false;
                }
            }

            // Always walks five slots, so SlotSprites needs at least five entries; positions past
            // the Equipment array or holding null are hidden.
            for (int i = 0; i < 5; i++)
            {
                if (building.Equipment != null && building.Equipment.Length > i)
                {
                    PlayerBuilding.SlotEntry entry = building.Equipment[i];
                    if (entry != null)
                    {

                        this.SlotSprites[i].enabled = true;
                        ItemDefinition item = GameMetaData.FindItem(entry.Key);
                        // The quality index comes from the item's third display argument, e.g. "2"
                        // picks QualityColors[2].
                        this.SlotSprites[i].color =
                            this.QualityColors[Convert.ToInt32(item.DisplayNameArgs[2])];
                    }
                    else
                    {
                        this.SlotSprites[i].enabled = false;
                    }
                }
                else
                {
                    this.SlotSprites[i].enabled = false;

                }
            }


        }
        else
        {
            // Empty slot: the tile is cleared, made unclickable and its icon made fully
            // transparent.
            this.IconSprite.sprite2D = null;
            this.Collider.enabled = false;
            this.StateLabel.color = DisabledColor;
            this.SetFlashingIndicator(false);
            for (int i = 0; i < 5; i++)
                this.SlotSprites[i].enabled = false;
            this.NameLabel.text = GarnetecLocalization.GetFormattedValue("ui.no_vehicle");
            this.LevelLabel.text = string.Empty;
            this.StateLabel.text = string.Empty;
            this.IconSprite.alpha = 0f;

        }
        // True only in the ready, suitable case; every other branch disables the collider.
        return this.Collider.enabled;
    }

    public void SelectThisVehicle()
    {
        // Uses the VehicleId stored by the last Refresh.
        this.GetComponentInParent<UIPrepareMarchView>().SelectVehicle(this.VehicleId);
    }

}
