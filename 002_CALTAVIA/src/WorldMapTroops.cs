/*
 * Keeps the world map's troop visuals in step with network map events. Troops are held in the
 * static ActiveTroops dictionary keyed by march id, and each MapTroop also tracks which map areas
 * reported it. Add events create or extend a troop only for areas in ActiveCells, and remove
 * events drop an area; a troop is destroyed when RetainAreas against ActiveCells returns zero,
 * whether after an add, a remove or a cell change. Update events restart the troop's path and
 * state, and OnMapTroopStateChanged fires on updates and on destruction. Start must run before any
 * handler, since it creates the dictionary and makes the subscriptions.
 */
using DisableLogging;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapTroops : MonoBehaviour
{
    public GameObject TroopPrefab;
    /// <summary>
    /// Static and recreated in Start, so every instance shares one dictionary and a new instance
    /// empties it.
    /// </summary>
    public static Dictionary<string, MapTroop> ActiveTroops;
    /// <summary>
    /// Id of a troop to select once its add event arrives; it is set when the camera jumps away to
    /// follow a new troop.
    /// </summary>
    public static string AwaitedTroopId;

    public delegate void MapTroopStateChangedHandler(MapTroop mapTroop, ActionType oldState);
    public static event MapTroopStateChangedHandler OnMapTroopStateChanged;

    private WorldMap Map;
    /// <summary>
    /// Starts empty, so add events are ignored until the first cell change supplies the area names.
    /// </summary>
    private string[] ActiveCells = new string[0];

    private void Start()
    {
        this.Map = base.GetComponent<WorldMap>();
        ActiveTroops = new Dictionary<string, MapTroop>();
        this.Map.OnCellChanged += HandleOnCellChanged;
        MapEventAddTroops.OnEvent += HandleOnTroopsReceived;
        MapEventRemoveTroops.OnEvent += HandleOnTroopsRemove;
        MapEventUpdateTroopsAction.OnEvent += HandleOnTroopsUpdated;
    }

    /// <summary>
    /// Returns the first stopped troop that targets the tile, in dictionary order, or null if there
    /// is none.
    /// </summary>
    public static MapTroop GetIdlingTroopOnCoord(int x, int y)
    {
        foreach (KeyValuePair<string, MapTroop> item in WorldMapTroops.ActiveTroops)
        {
            if (item.Value.StoppedOnTile() && item.Value.TargetX == x && item.Value.TargetY == y)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Works like GetIdlingTroopOnCoord but collects every match; the list is empty, not null, when
    /// nothing matches.
    /// </summary>
    public static List<MapTroop> GetAllIdlingTroopsOnCoord(int x, int y)
    {
        List<MapTroop> list = new List<MapTroop>();
        foreach (KeyValuePair<string, MapTroop> item in WorldMapTroops.ActiveTroops)
        {
            if (item.Value.StoppedOnTile() && item.Value.TargetX == x && item.Value.TargetY == y)
            {
                list.Add(item.Value);
            }
        }
        return list;
    }

    private void HandleOnCellChanged(WorldMapCell cell)
    {
        ActiveCells = cell.RelatedPositionString;

        // The loop iterates a copy and destroys afterwards, because DestroyTroopVisuals removes
        // entries from ActiveTroops.
        Dictionary<string, MapTroop> tempTroops = new Dictionary<string, MapTroop>(ActiveTroops);
        List<MapTroop> removeList = new List<MapTroop>();

        foreach (MapTroop troop in tempTroops.Values)
        {
            if (troop.RetainAreas(ActiveCells) == 0)
            {
                removeList.Add(troop);
            }
            troop.DebugRelatedAreas();
        }

        foreach (MapTroop troop in removeList)
        {
            DestroyTroopVisuals(troop.MarchId);
        }
    }

    private void HandleOnTroopsUpdated(MapEventUpdateTroopsAction data)
    {
        MapTroop troop = null;
        // Updates for march ids not in ActiveTroops are ignored.
        if (ActiveTroops.TryGetValue(data.Data.Id, out troop))
        {
            // Captured before any change, so listeners receive the state the troop had before this
            // update.
            ActionType oldState = troop.State;

            troop.MarchId = data.Data.Id;
            // Camping, harvesting and stationed troops sit on the destination tile, which is also
            // passed as the path target.
            if (data.Data.Action == ActionType.CAMPING || data.Data.Action == ActionType.HARVESTING || data.Data.Action == ActionType.STATIONED)
            {
                troop.transform.position = Map.CoordinatesToWorldPosition(data.Data.ToX, data.Data.ToY, -20);
                troop.StartPath(troop.transform.position, data.Data.Start, data.Data.End, data.Data.Progress, data.Data.ProgressTime, data.Data.ToX, data.Data.ToY, data.Data.FromX, data.Data.FromY);
            }
            else if (troop.VehicleType == VehicleType.SPY || troop.VehicleType == VehicleType.TRANSPORT
                || (data.Data.ToX == data.Data.FromX && data.Data.ToY == data.Data.FromY))
            {
                // Just update the progress, the path is always a straight line and cannot be recalculated.
                troop.transform.position = Map.CoordinatesToWorldPosition(data.Data.FromX, data.Data.FromY, -20);
                troop.StartPath(Map.CoordinatesToWorldPosition(data.Data.ToX, data.Data.ToY, -20), data.Data.Start, data.Data.End, data.Data.Progress, data.Data.ProgressTime, data.Data.ToX, data.Data.ToY, data.Data.FromX, data.Data.FromY);
            }
            else
            {
                // Other moving troops follow a grid path from origin to destination, built at
                // depth -20 like every other position here.
                troop.StartPath(new FFPath(Map.Grid.GetPath(data.Data.FromX, data.Data.FromY, data.Data.ToX, data.Data.ToY), -20), data.Data.Start, data.Data.End, data.Data.Progress, data.Data.ProgressTime, data.Data.ToX, data.Data.ToY, data.Data.FromX, data.Data.FromY);
            }
            troop.UnitCount = data.Data.Soldiers;
            troop.UpdateState(data.Data.Action);

            // Raised after UnitCount and state are updated, so handlers see the new values
            // alongside the old state.
            if (WorldMapTroops.OnMapTroopStateChanged != null)
            {
                WorldMapTroops.OnMapTroopStateChanged(troop, oldState);
            }
        }
    }

    private void HandleOnTroopsRemove(MapEventRemoveTroops data)
    {
        MapTroop troop = null;
        if (ActiveTroops.TryGetValue(data.Data.Id, out troop))
        {
            // The condition short-circuits: RetainAreas is only called when RemoveArea returns a
            // nonzero result.
            if (troop.RemoveArea(data.Data.Area) == 0 || troop.RetainAreas(ActiveCells) == 0)
            {
                DestroyTroopVisuals(data.Data.Id);
            }
        }

        if (troop != null)
        {
            troop.DebugRelatedAreas();
        }
    }

    private void HandleOnTroopsReceived(MapEventAddTroops data)
    {
        // Events from areas outside ActiveCells are dropped entirely.
        if (System.Array.IndexOf(ActiveCells, data.Data.Area) >= 0)
        {
            MapTroop troop = null;
            if (!ActiveTroops.TryGetValue(data.Data.Id, out troop))
            {
                troop = CreateTroopVisuals(data);
            }

            // An existing troop seen from another area gets that area added too; the RetainAreas
            // check can still destroy a troop that was just created.
            troop.AddArea(data.Data.Area);
            if (troop.RetainAreas(ActiveCells) == 0)
            {
                DestroyTroopVisuals(data.Data.Id);
            }
            troop.DebugRelatedAreas();
        }
    }

    private void DestroyTroopVisuals(string id)
    {
        MapTroop troop = null;
        // Ids not in ActiveTroops are a no-op.
        if (ActiveTroops.TryGetValue(id, out troop))
        {
            ActionType oldState = troop.State;
            // State is set to RETURNED before the event fires, so listeners see the troop as
            // returned while the old state is passed alongside.
            troop.State = ActionType.RETURNED;

            if (WorldMapTroops.OnMapTroopStateChanged != null)
            {
                WorldMapTroops.OnMapTroopStateChanged(troop, oldState);
            }
            ActiveTroops.Remove(id);
            Destroy(troop.gameObject);
        }
    }

    private MapTroop CreateTroopVisuals(MapEventAddTroops data)
    {
        // New troops start at their origin tile; the branches below may move them.
        Vector3 position = Map.CoordinatesToWorldPosition(data.Data.FromX, data.Data.FromY, -20f);
        GameObject newTroop = GameObject.Instantiate(TroopPrefab, position, Quaternion.identity);
        MapTroop mapTroop = newTroop.GetComponent<MapTroop>();

        mapTroop.TroopName = data.Data.Name;
        mapTroop.VehicleType = data.Data.VehicleType;
        mapTroop.State = data.Data.Action;
        mapTroop.UnitCount = data.Data.Soldiers;
        mapTroop.MarchId = data.Data.Id;
        mapTroop.OwnerId = data.Data.UserId;
        mapTroop.AllianceId = data.Data.AllianceId;
        mapTroop.WorldId = data.Data.WorldId;
        mapTroop.Init();

        if (data.Data.Action == ActionType.CAMPING || data.Data.Action == ActionType.HARVESTING || data.Data.Action == ActionType.STATIONED)
        {
            mapTroop.transform.position = Map.CoordinatesToWorldPosition(data.Data.ToX, data.Data.ToY, -20);
            mapTroop.StartPath(mapTroop.transform.position, data.Data.Start, data.Data.End, data.Data.Progress, data.Data.ProgressTime, data.Data.ToX, data.Data.ToY, data.Data.FromX, data.Data.FromY);
        }
        else if (data.Data.TroopsType == TroopsType.SPY || data.Data.TroopsType == TroopsType.TRANSPORT 
            || (data.Data.ToX == data.Data.FromX && data.Data.ToY == data.Data.FromY))
        {
            // Spy and transport troops, and troops whose origin equals their destination, get a
            // straight path from the origin position toward the destination.
            mapTroop.StartPath(Map.CoordinatesToWorldPosition(data.Data.ToX, data.Data.ToY, -20), data.Data.Start, data.Data.End, data.Data.Progress, data.Data.ProgressTime, data.Data.ToX, data.Data.ToY, data.Data.FromX, data.Data.FromY);
        }
        else
        {
            mapTroop.StartPath(new FFPath(Map.Grid.GetPath(data.Data.FromX, data.Data.FromY, data.Data.ToX, data.Data.ToY), -20), data.Data.Start, data.Data.End, data.Data.Progress, data.Data.ProgressTime, data.Data.ToX, data.Data.ToY, data.Data.FromX, data.Data.FromY);
        }

        // A troop the camera jumped to earlier is selected once its add event arrives, and the
        // wait ends.
        if (data.Data.Id == AwaitedTroopId)
        {
            AwaitedTroopId = null;
            UIWorldMapHandler.Select(mapTroop);
        }
        else if (data.Data.UserId == GameApi.Instance.PlayerId && data.Data.IsNew && ClientPlatform.StorageGet("troops_camerajump", 1) == 1)
        {
            // This applies to new troops of the local player while the troops_camerajump setting,
            // which defaults to 1, is 1; a troop inside the current cell is just selected.
            if (Map.CurrentCellContainsWorldPointRelated(mapTroop.transform))
            {
                UIWorldMapHandler.Select(mapTroop);
            }
            else
            {
                UIWorldMapHandler.Select(mapTroop);
                AwaitedTroopId = data.Data.Id;
                // Otherwise the troop is selected, remembered in AwaitedTroopId, and the camera
                // jumps to its rounded map coordinates.
                Vector2 destCoord = Map.CameraPositionToCoord(mapTroop.transform.position);
                Map.CameraJump(Mathf.RoundToInt(destCoord.x), Mathf.RoundToInt(destCoord.y));
            }
        }

        // Added last; this point is reached only after TryGetValue has failed, so Add never meets
        // a duplicate id.
        ActiveTroops.Add(data.Data.Id, mapTroop);

        return mapTroop;
    }

    private void OnDestroy()
    {
        MapEventAddTroops.OnEvent -= HandleOnTroopsReceived;
        MapEventRemoveTroops.OnEvent -= HandleOnTroopsRemove;
        MapEventUpdateTroopsAction.OnEvent -= HandleOnTroopsUpdated;
    }
}
