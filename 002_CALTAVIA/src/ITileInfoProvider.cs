using UnityEngine;
using CALTAVIA.Network.Messages;

/// <summary>
/// What the world map UI reads from a selected tile, building or troop.
/// </summary>
public interface ITileInfoProvider
{
    int GetX();
    int GetY();
    int GetPowerOrResources();
    string GetName();
    long GetOwnerId();
    TileType GetTileType();
    ResourceType GetResourceType();
    bool IsTroop();
    bool IsShielded();
    Sprite GetSprite();
    int GetLevel();
    int GetWorldId();
    long GetAllianceId();
    bool IsIntruder();
    bool IsFriendAlliance();
    bool IsFoeAlliance();
}
