using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;

/// <summary>
/// A march on the world map. WorldMapTroops creates it from a troop event and moves it along its
/// path; it stays alive while at least one of the areas it was announced for is active.
/// </summary>
public class MapTroop : MonoBehaviour, ITileInfoProvider
{
    public string MarchId;
    public long OwnerId;
    public long AllianceId;
    /// <summary>
    /// The world the owner comes from.
    /// </summary>
    public int WorldId;
    public string TroopName;
    public int UnitCount;
    public VehicleType VehicleType;
    public ActionType State;

    public int TargetX;
    public int TargetY;
    public int FromX;
    public int FromY;
    public long StartTime;
    public long EndTime;
    public double Progress;
    public long ProgressTime;

    public DynamicMarker Marker;
    public TroopLabel Label;
    public FFVehicleSprite Vehicle;

    /// <summary>
    /// Share of the march done, 0 to 1.
    /// </summary>
    public float CurrentProgress { get; private set; }

    private FFPath Path;
    private List<string> Areas = new List<string>();

    private static readonly FFVehicleSprite.DirectionType[] Directions =
    {
        FFVehicleSprite.DirectionType.E, FFVehicleSprite.DirectionType.NE, FFVehicleSprite.DirectionType.N, FFVehicleSprite.DirectionType.NW,
        FFVehicleSprite.DirectionType.W, FFVehicleSprite.DirectionType.SW, FFVehicleSprite.DirectionType.S, FFVehicleSprite.DirectionType.SE
    };

    public static MapTroop GetTroopById(string id)
    {
        MapTroop troop = null;
        if (WorldMapTroops.ActiveTroops != null)
        {
            WorldMapTroops.ActiveTroops.TryGetValue(id, out troop);
        }
        return troop;
    }

    public static MapTroop GetOwnIdlingTroopOnCoord(int x, int y)
    {
        foreach (MapTroop troop in WorldMapTroops.GetAllIdlingTroopsOnCoord(x, y))
        {
            if (troop.IsMine)
            {
                return troop;
            }
        }
        return null;
    }

    public string TroopsId
    {
        get { return MarchId; }
    }

    public bool IsMine
    {
        get { return OwnerId == GameApi.Instance.PlayerId; }
    }

    public bool IsAllied
    {
        get { return !IsMine && GameApi.Instance.Alliance != null && AllianceId == GameApi.Instance.Alliance.Id; }
    }

    /// <summary>
    /// Troops of friendly alliances are neither allied nor hostile.
    /// </summary>
    public bool IsHostile
    {
        get { return !IsMine && !IsAllied && !IsFriendAlliance(); }
    }

    /// <summary>
    /// Every field is set before Init runs.
    /// </summary>
    public void Init()
    {
        gameObject.name = "Troop_" + MarchId;
        if (Marker != null)
        {
            Marker.UpdateSprite(this);
        }
        if (Label != null)
        {
            Label.Troop = this;
        }
    }

    public void UpdateState(ActionType state)
    {
        State = state;
        if (Label != null)
        {
            Label.ForceRefresh = true;
        }
    }

    /// <summary>
    /// Moves in a straight line from the current position to target.
    /// </summary>
    public void StartPath(Vector3 target, long start, long end, double progress, long progressTime, int toX, int toY, int fromX, int fromY)
    {
        StartPath(new FFPath(new Vector2[] { transform.position, target }, target.z), start, end, progress, progressTime, toX, toY, fromX, fromY);
    }

    /// <summary>
    /// progress is the share done at progressTime; the rest is covered evenly until end.
    /// </summary>
    public void StartPath(FFPath path, long start, long end, double progress, long progressTime, int toX, int toY, int fromX, int fromY)
    {
        Path = path;
        StartTime = start;
        EndTime = end;
        Progress = progress;
        ProgressTime = progressTime;
        TargetX = toX;
        TargetY = toY;
        FromX = fromX;
        FromY = fromY;
        Move();
    }

    void Update()
    {
        Move();
    }

    private void Move()
    {
        if (Path == null)
        {
            return;
        }

        float progress = GameApi.GetTroopsProgress(StartTime, EndTime, ProgressTime, Progress, GameApi.Instance.GetServerTime());
        CurrentProgress = float.IsNaN(progress) ? 1f : Mathf.Clamp01(progress);

        float length = 0f;
        foreach (Vector4 point in Path.GetPoints())
        {
            length += point.w;
        }

        float distance = length * CurrentProgress;
        Vector3 previous = Vector3.zero;
        bool first = true;
        foreach (Vector4 point in Path.GetPoints())
        {
            if (!first && point.w > 0f)
            {
                if (distance <= point.w)
                {
                    transform.position = Vector3.Lerp(previous, point, distance / point.w);
                    SetDirection((Vector3)point - previous);
                    return;
                }
                distance -= point.w;
            }
            previous = point;
            first = false;
        }
        transform.position = previous;
    }

    private void SetDirection(Vector3 direction)
    {
        if (Vehicle != null)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            Vehicle.Direction = Directions[Mathf.RoundToInt((angle + 360f) / 45f) % 8];
        }
    }

    public bool StoppedOnTile()
    {
        return State == ActionType.CAMPING || State == ActionType.HARVESTING || State == ActionType.STATIONED || State == ActionType.OCCUPYING;
    }

    public bool IsStartOrDestination(int x, int y)
    {
        return (FromX == x && FromY == y) || (TargetX == x && TargetY == y);
    }

    public void AddArea(string area)
    {
        if (!Areas.Contains(area))
        {
            Areas.Add(area);
        }
    }

    /// <summary>
    /// Returns the number of areas left.
    /// </summary>
    public int RemoveArea(string area)
    {
        Areas.Remove(area);
        return Areas.Count;
    }

    /// <summary>
    /// Drops the areas not in activeAreas and returns the number of areas left.
    /// </summary>
    public int RetainAreas(string[] activeAreas)
    {
        Areas.RemoveAll(area => System.Array.IndexOf(activeAreas, area) < 0);
        return Areas.Count;
    }

    public void DebugRelatedAreas()
    {
        DisableLogging.Logger.Log("Troop " + MarchId + " areas: " + string.Join(" ", Areas.ToArray()));
    }

    /// <summary>
    /// Same selection rules as ClickableTile.
    /// </summary>
    public void OnMouseUp()
    {
        if (CameraMovementController.PreventSelection || CameraMovementController.DistanceEventTriggered
            || UICamera.hoveredObject != UICamera.fallThrough || UIEventTrigger.current != null)
        {
            return;
        }

        CameraMovementController.PreventSelection = true;
        UIWorldMapHandler.Select(this);
    }

    // ITileInfoProvider

    /// <summary>
    /// The tile the troop is on now, estimated from its progress between start and target.
    /// </summary>
    public int GetX()
    {
        return Mathf.RoundToInt(Mathf.Lerp(FromX, TargetX, CurrentProgress));
    }

    public int GetY()
    {
        return Mathf.RoundToInt(Mathf.Lerp(FromY, TargetY, CurrentProgress));
    }

    public int GetPowerOrResources()
    {
        return UnitCount;
    }

    public string GetName()
    {
        return TroopName;
    }

    public long GetOwnerId()
    {
        return OwnerId;
    }

    public TileType GetTileType()
    {
        return TileType.Troop;
    }

    public ResourceType GetResourceType()
    {
        return ResourceType.TYPE_ALL;
    }

    public bool IsTroop()
    {
        return true;
    }

    public bool IsShielded()
    {
        return false;
    }

    public Sprite GetSprite()
    {
        return Vehicle != null && Vehicle.MySpriteRenderer != null ? Vehicle.MySpriteRenderer.sprite : null;
    }

    public int GetLevel()
    {
        return 0;
    }

    /// <summary>
    /// The world of the map area the troop is in.
    /// </summary>
    public int GetWorldId()
    {
        return GameApi.Instance.WorldIdForCoordinates(GetX(), GetY());
    }

    public long GetAllianceId()
    {
        return AllianceId;
    }

    /// <summary>
    /// A troop from another world inside the player's world.
    /// </summary>
    public bool IsIntruder()
    {
        return WorldId != 0 && WorldId != GetWorldId() && GetWorldId() == GameApi.Instance.WorldId;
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
