/*
 * Fills one row for a troop idling on a map tile: its name without the alliance part, its unit
 * count and a vehicle image matching its vehicle type. UIEndgameTroopsList creates each row and
 * calls Initialize.
 */
using UnityEngine;

public class UIEndgameStationedTroops : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel SubTitleLabel;
    public UI2DSprite VehicleSprite;
    public Sprite VehicleSpeed;
    public Sprite VehicleResources;
    public Sprite VehicleTroops;

    MapTroop WatchedTroop;

    public void Initialize(MapTroop troop)
    {
        TitleLabel.text = GarnetecLocalization.StripAllianceName(troop.TroopName);
        SubTitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_unitcount", troop.UnitCount);

        // The sprite is optional; a vehicle type other than these three leaves the sprite as it
        // was.
        if (VehicleSprite != null)
        {
            if (troop.VehicleType == CALTAVIA.Network.Objects.VehicleType.TROOPS)
            {
                VehicleSprite.sprite2D = VehicleTroops;
            }
            else if (troop.VehicleType == CALTAVIA.Network.Objects.VehicleType.SPEED)
            {
                VehicleSprite.sprite2D = VehicleSpeed;
            }
            else if (troop.VehicleType == CALTAVIA.Network.Objects.VehicleType.RESOURCES)
            {
                VehicleSprite.sprite2D = VehicleResources;
            }
        }

    }
}
