/*
 * Fills the info panel for the vehicle on the selected building slot: troop capacity as total,
 * base and HQ bonus plus an optional extra bonus row, then three bonus rows picked by vehicle
 * kind. The kind comes from substrings of the definition Id, tested in the order "speed", "troop",
 * "resources", and the first match wins. The same vehicle initializes the rename component, and
 * its id is kept for the capacity request.
 */
using DisableLogging;
using UnityEngine;

public class UIVehicleInfo : MonoBehaviour
{
    /// <summary>
    /// Set in OnShowInfo and passed to the effective capacity lookup.
    /// </summary>
    long CurrentVehicleId;

    public UILabel TotalCapacity;
    public UILabel BaseCapacity;
    public UILabel HQCapacity;
    public UILabel ProCapacity;

    public UILabel Row1;
    public UILabel Row2;
    public UILabel Row3;

    public UILabel Row1Value;
    public UILabel Row2Value;
    public UILabel Row3Value;

    public GameObject ProLabel;

    /// <summary>
    /// Reads ClickableBaseBuilding.SelectedBuilding, so a selected building with a non-null
    /// building instance on its slot is required before this runs.
    /// </summary>
    void OnShowInfo()
    {
        BuildingInstance vehicle = GameApi.Instance.GetBuildingAtSlotId(ClickableBaseBuilding.SelectedBuilding.Slot.Id);

        CurrentVehicleId = vehicle.Id;
        GetComponent<UIRenameBuilding>().Initialize(vehicle);
        Logger.Log("Current Vehicle: " + CurrentVehicleId);

        // The total includes the active legends list; the base value below comes from the level
        // definition alone.
        TotalCapacity.text = NumberFormatter.Number(GameApi.Instance.GetEffectiveTroopsUnitCapacity(CurrentVehicleId, GameApi.Instance.ActiveLegendsStringList));

        int vehicleBaseCapacity = (int)vehicle.GetLevelDefinition().GetModifierValue(ModifierType.unitCapacity);
        BaseCapacity.text = NumberFormatter.Number(vehicleBaseCapacity);

        HQCapacity.text = NumberFormatter.GetStringForModifierValue(ModifierType.troopsCapacityBonus);

        Logger.Log("Current Vehicle ID: " + vehicle.Definition.Id);

        // The extra row appears only for speed vehicles and only while that bonus modifier is
        // positive; otherwise its label object is hidden.
        if( vehicle.Definition.Id.Contains("speed") &&
            GameApi.Instance.Modifiers.GetModifier(ModifierType.vehicleSpeedTroopsCapacityBonus) > 0)
        {
            ProLabel.SetActive(true);
            ProCapacity.text = NumberFormatter.GetStringForModifierValue(ModifierType.vehicleSpeedTroopsCapacityBonus);
        }
        else
        {
            ProLabel.SetActive(false);
        }

        // Each row pairs a localized modifier name with "+ " + value + " %", the value read from
        // the current level definition. An Id matching none of the three substrings leaves all
        // rows with their earlier text.
        if( vehicle.Definition.Id.Contains("speed") ) {
            Row1.text = GarnetecLocalization.GetFormattedValue(ModifierType.movementSpeedBonus_vehicle);
            Row1Value.text = "+ " + NumberFormatter.Number(
                vehicle.GetLevelDefinition().GetModifierValue(ModifierType.movementSpeedBonus_vehicle)) + " %";

            Row2.text = GarnetecLocalization.GetFormattedValue(ModifierType.resourceRateBonus_vehicle);
            Row2Value.text = "+ " +
                NumberFormatter.Number(vehicle.GetLevelDefinition().GetModifierValue(ModifierType.resourceRateBonus_vehicle)) 
                + " %";

            Row3.text = GarnetecLocalization.GetFormattedValue(ModifierType.packageYieldBonus);
            Row3Value.text = "+ " +
                NumberFormatter.Number(vehicle.GetLevelDefinition().GetModifierValue(ModifierType.packageYieldBonus)) 
                + " %";
        }
        else if( vehicle.Definition.Id.Contains("troop") )
        {
            Row1.text = GarnetecLocalization.GetFormattedValue(ModifierType.unitAttackBonus);
            Row1Value.text = "+ " +
                NumberFormatter.Number(vehicle.GetLevelDefinition().GetModifierValue(ModifierType.combatBonus)) 
                + " %";

            Row2.text = GarnetecLocalization.GetFormattedValue(ModifierType.unitDefenseBonus);
            Row2Value.text = "+ " +
                NumberFormatter.Number(vehicle.GetLevelDefinition().GetModifierValue(ModifierType.combatBonus)) 
                + " %";

            // Troop vehicles fill two rows, so row 3 is blanked and keeps no text from another
            // vehicle kind.
            Row3.text = string.Empty;
            Row3Value.text = string.Empty;
        }
        else if( vehicle.Definition.Id.Contains("resources") )
        {
            Row1.text = GarnetecLocalization.GetFormattedValue(ModifierType.resourceCapacityBonus_vehicle);
            Row1Value.text = "+ " +
                NumberFormatter.Number(vehicle.GetLevelDefinition().GetModifierValue(ModifierType.resourceCapacityBonus_vehicle))
                + " %";

            Row2.text = GarnetecLocalization.GetFormattedValue(ModifierType.resourcePreservationRate);
            Row2Value.text = "+ " +
                NumberFormatter.Number(vehicle.GetLevelDefinition().GetModifierValue(ModifierType.resourcePreservationRate))
                + " %";

            Row3.text = GarnetecLocalization.GetFormattedValue(ModifierType.unitPreservationRate);
            Row3Value.text = "+ " +
                NumberFormatter.Number(vehicle.GetLevelDefinition().GetModifierValue(ModifierType.unitPreservationRate))
                + " %";
            
        } 
    }
}
