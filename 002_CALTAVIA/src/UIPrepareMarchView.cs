/*
 * Shows the vehicle choices for a march to a chosen tile and passes the picked vehicle on to the
 * start-march view. InitializePrepareMarchView stores the target and march kind, refreshes every
 * vehicle entry with a suitability test, and colours the active-operations counter. Building
 * updates from GameApi refresh only the entry whose VehicleId matches the building. SelectVehicle
 * checks the operation limit again before hiding this view.
 */
using System;
using UnityEngine;
using DisableLogging;
using CALTAVIA.Network.Objects;

/// <summary>
/// Visualizes available vehicles for currently selected march tile.
/// </summary>
public class UIPrepareMarchView : MonoBehaviour
{
    public int TargetX;
    public int TargetY;
    public MarchType Type;
    public TileType Tile;

    public Color MarchCountDefaultColor;
    public Color MarchCountMaxColor;
    public UILabel MarchCountLabel;

    public UIVehicle[] UIVehicles;

    /// <summary>
    /// Kept from initialization only so it can be handed to the start-march view.
    /// </summary>
    bool AggreedToLooseShield;

    private void Start()
    {
        GameApi.Instance.OnBuildingUpdated += OnBuildingUpdated;
    }

    void OnBuildingUpdated(PlayerBuilding building)
    {
        UIVehicle vehicle = FindUIVehicleById(building.Id);
        // Buildings with no matching entry are ignored, because Array.Find returns null for them.
        if (vehicle)
        {
            vehicle.Refresh(_IsVehicleSuited(), Tile, Type);
        }
    }

    private void OnDestroy()
    {
        GameApi.Instance.OnBuildingUpdated -= OnBuildingUpdated;
    }

    public void InitializePrepareMarchView(MarchType type, int targetX, int targetY, TileType tile, bool aggreedToLooseShield)
    {
        this.AggreedToLooseShield = aggreedToLooseShield;
        this.TargetX = targetX;
        this.TargetY = targetY;
        this.Type = type;
        this.Tile = tile;

        DisableLogging.Logger.Log("Prepare March, class:" + tile + " " + type);

        foreach (UIVehicle vehicle in UIVehicles)
        {
            vehicle.Refresh(_IsVehicleSuited(), tile, type);
        }

        // At the limit the counter switches to the max colour; for example, 3 troops with a
        // troopsCount modifier of 3 counts as full. SelectVehicle uses the same test to refuse a
        // new march.
        var currentMarchCount = GameApi.Instance.Troops.Count;
        var maxMarchCount = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.troopsCount);
        if (currentMarchCount >= maxMarchCount)
        {
            MarchCountLabel.color = MarchCountMaxColor;
        }
        else
        {
            MarchCountLabel.color = MarchCountDefaultColor;
        }
        MarchCountLabel.text = GarnetecLocalization.GetFormattedValue("ui.active_operations", currentMarchCount, maxMarchCount);
    }

    public void SelectVehicle(int id)
    {
        var currentMarchCount = GameApi.Instance.Troops.Count;
        var maxMarchCount = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.troopsCount);
        if (currentMarchCount >= maxMarchCount)
        {
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.notification_operation_limit"));
        }
        else
        {
            DisableLogging.Logger.Log("Vehicle id selected: " + id);
            UIViewManager.Instance.PrepareMarchView.Hide();
            UIViewManager.Instance.ShowStartMarchView(Type, TargetX, TargetY, id, AggreedToLooseShield);
        }
    }

    private UIVehicle FindUIVehicleById(long id)
    {
        return Array.Find<UIVehicle>(UIVehicles, v => v.VehicleId == id);
    }

    /// <summary>
    /// The predicate reads the Tile field when it runs, so it uses whatever tile is stored at that
    /// moment. On a Package tile only entries whose VehicleType is vehicle_speed pass; on any other
    /// tile every vehicle passes.
    /// </summary>
    private Predicate<UIVehicle> _IsVehicleSuited()
    {
        return delegate(UIVehicle v)
        {
            return Tile != TileType.Package || v.VehicleType == "vehicle_speed";
        };
    }
}
