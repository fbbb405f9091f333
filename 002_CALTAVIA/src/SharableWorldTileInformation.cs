/*
 * Builds a JSON-ready summary of a world tile from a tile info provider, with clamped world
 * coordinates, a power or resource value and, for alliance PvE buildings, the share of units left.
 */
using UnityEngine;
using Newtonsoft.Json;

public class SharableWorldTileInformation
{
    public int X;
    public int Y;
    public int WorldId;
    public string Name;
    public long Value;
    public int Level;
    public int Percentage;
    public bool Intruder;
    public TileType Tile;
    public CALTAVIA.Network.Messages.ResourceType Resource;

    public static SharableWorldTileInformation CreateFromProvider(ITileInfoProvider info, long powerValue)
    {
        SharableWorldTileInformation result = new SharableWorldTileInformation();
        result.X = GameApi.Instance.ToClampedWorldCoordsX(info.GetX());
        result.Y = GameApi.Instance.ToClampedWorldCoordsY(info.GetY());
        result.WorldId = info.GetWorldId();
        result.Intruder = info.IsIntruder();
        result.Name = info.GetName();
        result.Level = info.GetLevel();

        // A positive powerValue overrides the provider's own figure; zero or negative falls back
        // to it.
        if (powerValue > 0L)
            result.Value = powerValue;
        else
            result.Value = info.GetPowerOrResources();

        result.Tile = info.GetTileType();
        result.Resource = info.GetResourceType();

        if (result.Tile == TileType.PveAlliance)
        {
            ClickableWorldBuilding building = info as ClickableWorldBuilding;

            if (building != null)
                result.Percentage = Mathf.FloorToInt((float)building.Units / (float)building.UnitsMax * 100);
        }

        return result;
    }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }
}
