using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;

/// <summary>
/// A city or a field on a world map tile. ClickableTile spawns it and fills it from the tile data;
/// a click selects it through UIWorldMapHandler.
/// </summary>
public class ClickableWorldBuilding : MonoBehaviour, ITileInfoProvider
{
    public delegate void OnClickedHandler(ClickableWorldBuilding building);

    /// <summary>
    /// Raised when a building appears on or leaves the visible part of the map.
    /// </summary>
    public static event OnClickedHandler OnVisibilityChanged;

    public SpriteRenderer Renderer;
    public ClickableTile Tile;
    public int CoordX;
    public int CoordY;
    public int Level;

    public bool PlayerCity;
    public long PlayerId;
    public long AllianceId;
    public string OwnerName;
    public bool PlayerWanted;
    /// <summary>
    /// The world the owner comes from.
    /// </summary>
    public int FromWorldId;

    public ResourceClass Type;
    public ResourceType ResourceFieldType;
    public int ResourcesLeft;
    public int Units;
    public int UnitsMax;

    public bool IsPlayer
    {
        get { return PlayerCity; }
    }

    public bool IsOwnPlayer
    {
        get { return PlayerCity && PlayerId == GameApi.Instance.PlayerId; }
    }

    public bool IsInOwnAlliance
    {
        get { return PlayerCity && GameApi.Instance.Alliance != null && AllianceId == GameApi.Instance.Alliance.Id; }
    }

    public bool IsResourceField
    {
        get { return !PlayerCity && Type == ResourceClass.RESOURCE; }
    }

    public bool IsPackage
    {
        get { return !PlayerCity && Type == ResourceClass.PACKAGE; }
    }

    public bool IsPveSingleplayerField
    {
        get { return !PlayerCity && Type == ResourceClass.PVE; }
    }

    public bool IsPveAllianceField
    {
        get { return !PlayerCity && Type == ResourceClass.ALLIANCE; }
    }

    /// <summary>
    /// A single player field is defeated once its story step ("x,y") is done; an alliance field
    /// once no units are left.
    /// </summary>
    public bool IsPveDefeated
    {
        get
        {
            if (IsPveSingleplayerField)
            {
                return GameApi.Instance.Story.Contains(WorldMapCell.FormatPosition(CoordX, CoordY));
            }
            return IsPveAllianceField && Units <= 0;
        }
    }

    /// <summary>
    /// Built fresh on each read, like ClickableTile's. An idling troop on a field decides the troop
    /// actions; Bookmark is always offered.
    /// </summary>
    public List<ActionOption> OptionList
    {
        get
        {
            var option = new List<ActionOption>();
            var tileType = GetTileType();

            if (PlayerCity)
            {
                if (tileType != TileType.Self)
                {
                    // player info not allowed for intruders since we cannot check alliance members rights
                    if (!IsIntruder())
                    {
                        option.Add(ActionOption.PlayerInfo);
                    }

                    if (tileType == TileType.Alliance)
                    {
                        option.Add(ActionOption.SendResourcesDirect);
                        option.Add(ActionOption.Camp);
                    }
                    else
                    {
                        option.Add(ActionOption.Scout);
                        option.Add(ActionOption.Attack);
                    }
                }
            }
            else
            {
                var troop = WorldMapTroops.GetIdlingTroopOnCoord(CoordX, CoordY);
                if (troop != null && troop.IsMine)
                {
                    option.Add(ActionOption.RecallMarch);
                }
                else if (troop != null && troop.IsHostile)
                {
                    option.Add(ActionOption.Scout);
                    option.Add(ActionOption.Attack);
                }
                else if (tileType == TileType.Pve || tileType == TileType.PveAlliance)
                {
                    option.Add(ActionOption.Attack);
                }
                else
                {
                    option.Add(ActionOption.Camp);
                }

                if (tileType == TileType.Pve || tileType == TileType.PveAlliance || tileType == TileType.Junkyard || tileType == TileType.EndgameGoal)
                {
                    option.Add(ActionOption.Info);
                }
            }

            option.Add(ActionOption.Bookmark);
            return option;
        }
    }

    void OnEnable()
    {
        WorldMapTroops.OnMapTroopStateChanged += OnMapTroopStateChanged;
        if (OnVisibilityChanged != null)
        {
            OnVisibilityChanged(this);
        }
    }

    void OnDisable()
    {
        WorldMapTroops.OnMapTroopStateChanged -= OnMapTroopStateChanged;

        var fieldLabel = GetComponent<PveFieldLabel>();
        if (fieldLabel != null)
        {
            fieldLabel.Remove();
        }

        if (OnVisibilityChanged != null)
        {
            OnVisibilityChanged(this);
        }
    }

    /// <summary>
    /// A troop arriving at or leaving a field changes what the field label shows.
    /// </summary>
    private void OnMapTroopStateChanged(MapTroop mapTroop, ActionType oldState)
    {
        if (!PlayerCity && mapTroop.IsStartOrDestination(CoordX, CoordY))
        {
            InitializeLabel();
        }
    }

    /// <summary>
    /// Shows the field label, with the troop idling on the field if there is one.
    /// </summary>
    public void InitializeLabel()
    {
        var fieldLabel = GetComponent<PveFieldLabel>();
        if (fieldLabel != null)
        {
            fieldLabel.Show(this, WorldMapTroops.GetIdlingTroopOnCoord(CoordX, CoordY));
        }
    }

    /// <summary>
    /// For endgame goals the level is the goal id.
    /// </summary>
    public void SetLevel(int level)
    {
        Level = level;

        var cityLabel = GetComponent<BuildingLabel>();
        if (cityLabel != null)
        {
            cityLabel.ForceRefresh = true;
        }
    }

    /// <summary>
    /// Picks the field sprite for the resource and tile type.
    /// </summary>
    public void ConfigureVisuals()
    {
        var sprite = Renderer.GetComponent<FFResourceSprite>();
        if (sprite != null)
        {
            sprite.ConfigureBuilding(ResourceFieldType, GetTileType());
        }
    }

    /// <summary>
    /// Same selection rules as ClickableTile. The tile forwards its clicks here.
    /// </summary>
    public void OnMouseUp()
    {
        if (CameraMovementController.PreventSelection || CameraMovementController.DistanceEventTriggered
            || UICamera.hoveredObject != UICamera.fallThrough || UIEventTrigger.current != null)
        {
            return;
        }

        CameraMovementController.PreventSelection = true;

        var clickAnimation = GetComponent<Animation>();
        if (clickAnimation != null)
        {
            clickAnimation.Play("ClickBuilding");
        }

        UIWorldMapHandler.Select(this);
    }

    // ITileInfoProvider

    public int GetX()
    {
        return CoordX;
    }

    public int GetY()
    {
        return CoordY;
    }

    /// <summary>
    /// Resources left on a field; a city reports 0, its power comes with the player info.
    /// </summary>
    public int GetPowerOrResources()
    {
        return PlayerCity ? 0 : ResourcesLeft;
    }

    public string GetName()
    {
        return OwnerName;
    }

    public long GetOwnerId()
    {
        return PlayerId;
    }

    /// <summary>
    /// Cities are Self, Alliance or Enemy as seen by the player; fields follow their class, and an
    /// alliance field without units is PveAllianceDefeated.
    /// </summary>
    public TileType GetTileType()
    {
        if (PlayerCity)
        {
            if (IsOwnPlayer)
            {
                return TileType.Self;
            }
            return IsInOwnAlliance ? TileType.Alliance : TileType.Enemy;
        }

        switch (Type)
        {
            case ResourceClass.PACKAGE:
                return TileType.Package;
            case ResourceClass.PVE:
                return TileType.Pve;
            case ResourceClass.ALLIANCE:
                return Units > 0 ? TileType.PveAlliance : TileType.PveAllianceDefeated;
            case ResourceClass.ENDGAME:
                return TileType.EndgameGoal;
            case ResourceClass.JUNKYARD:
                return TileType.Junkyard;
            default:
                return TileType.Resource;
        }
    }

    public ResourceType GetResourceType()
    {
        return PlayerCity ? ResourceType.TYPE_ALL : ResourceFieldType;
    }

    public bool IsTroop()
    {
        return false;
    }

    public bool IsShielded()
    {
        return Tile.IsShielded();
    }

    public Sprite GetSprite()
    {
        return Renderer.sprite;
    }

    public int GetLevel()
    {
        return Level;
    }

    public int GetWorldId()
    {
        return Tile.GetWorldId();
    }

    public long GetAllianceId()
    {
        return AllianceId;
    }

    /// <summary>
    /// A building from another world inside the player's world.
    /// </summary>
    public bool IsIntruder()
    {
        return FromWorldId != 0 && FromWorldId != GetWorldId() && GetWorldId() == GameApi.Instance.WorldId;
    }

    public bool IsFriendAlliance()
    {
        return GameApi.Instance.GetDiplomacyStatus(AllianceId) == DiplomacyStatusType.FRIEND;
    }

    public bool IsFoeAlliance()
    {
        return GameApi.Instance.GetDiplomacyStatus(AllianceId) == DiplomacyStatusType.FOE;
    }
}
