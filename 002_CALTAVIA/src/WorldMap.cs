/*
 * Renders a scrolling isometric world map from recycled ground tiles. It groups tiles into cells,
 * and cells into areas owned by the home world or by visible remote worlds, and keeps the tiles in
 * step with server map events. Each frame Update runs scheduled tile ticks. When the camera
 * crosses a cell boundary, Update focuses the new cell, which subscribes its related areas. It
 * rebuilds the visible tile window after the camera moves over 3 units or after a jump. Map event
 * handlers write into the static MapCache and then re-initialize the matching on-screen tile,
 * found by its "x_y" key.
 */
using UnityEngine;
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Scene-wide map controller published through Instance; tile data it reads and writes lives in the
/// static MapCache.
/// </summary>
public class WorldMap : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance.
	/// </summary>
	public static WorldMap Instance;

	public delegate void OnCellChangedHandler(WorldMapCell cell);
	public delegate void OnSubscribeCountHandler(int count);
	public delegate void TileChangedHandler(ITileInfoProvider tile);

	/// <summary>
	/// Raised by RequestCellData after it subscribes the areas of a cell.
	/// </summary>
	public event OnCellChangedHandler OnCellChanged;
	/// <summary>
	/// Reports how many subscribed areas still await a MapEventSubscribed confirmation; raised from
	/// RequestCellData and OnAreaSubscribed.
	/// </summary>
	public event OnSubscribeCountHandler OnSubscribeCountChanged;
	/// <summary>
	/// Static; raised with UIWorldMapHandler.CurrentInfo when a capacity or level event hits the
	/// selected tile.
	/// </summary>
	public static event TileChangedHandler OnSelectedTileChanged;

	/// <summary>
	/// Half-width and half-height of the blocked zone around an ENDGAME resource field: 3 and 2
	/// give a 7 by 5 block.
	/// </summary>
	public const int ENDGAME_GOAL_PADDING_X = 3;
	public const int ENDGAME_GOAL_PADDING_Y = 2;
	/// <summary>
	/// Keyed by integer cell index (tile coordinate divided by cell size, floored). CreateCells
	/// fills it, nothing removes entries, and DisableCells only resets them to WorldId 0.
	/// </summary>
	private Dictionary<Vector2, WorldMapCell> Cells;
	public int SizeX;
	public int SizeY;
	public int BorderMargin;
	public float TileSizeX;
	public float TileSizeY;
	public int CellSizeX;
	public int CellSizeY;
	public int ViewSizeX;
	public int ViewSizeY;
	public int ViewOffset;
	/// <summary>
	/// Overwritten in Start as SizeX / CellSizeX + 1 (likewise for rows); these are cells per world
	/// area, so area (ax, ay) starts at cell ax * CellColumns.
	/// </summary>
	public int CellColumns;
	public int CellRows;
	/// <summary>
	/// A value of 0 is replaced by int.MaxValue in Start.
	/// </summary>
	public int MaxProcessedTilesPerFrame;
	/// <summary>
	/// Index of the focused cell; changed only by ChangeRemoteCell, and only once the target cell
	/// exists.
	/// </summary>
	public Vector2 CurrentCell; 
	public Transform GroundPrefab;
	public float BuildingZPosition;
	public float GroundZPosition;
	public Camera WorldMapCamera;
	public List<WorldMapRectangle> WorldMaps = new List<WorldMapRectangle>();
	
	/// <summary>
	/// Camera position at the last tile rebuild; Update compares against it to decide whether to
	/// rebuild again.
	/// </summary>
	private Vector3 LastUpdateCameraPosition;
	/// <summary>
	/// Set by CameraJump so that a jump made before Start is not overridden by the jump to the
	/// player city.
	/// </summary>
	private bool SkipPlayerCityJump;
	/// <summary>
	/// Static tile data cache created in Start with the cell size; event handlers write into it and
	/// tiles are initialized from it.
	/// </summary>
	public static WorldMapCache MapCache;

	/// <summary>
	/// World id under the camera at the last rebuild; 0 until the first RecalculateCamera.
	/// </summary>
	public int LastWorldId { get; private set; }

	/// <summary>
	/// Calls TickTile with a tile key at a given server time; used to refresh tiles when burn or
	/// shield periods end.
	/// </summary>
	private FFScheduler<string> TileScheduler;

	public FFDrivingGrid Grid;

	/// <summary>
	/// Forces one rebuild on the next Update regardless of camera movement.
	/// </summary>
	private bool ShouldRecalculate;
	
	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Sets up the driving grid, the cell layout and the map event
	/// subscriptions of the world map.
	/// </summary>
	void Start()
	{
		// Create the drive grid to manage scrolling
		GameObject gridObj = new GameObject("FFDrivingGrid");	
		// The driving grid gets a back reference to this map.
		Grid = NGUITools.AddMissingComponent<FFDrivingGrid>(gridObj);
		Grid.WorldMap = this;

		MapCache = new WorldMapCache(CellSizeX, CellSizeY);
		Cells = new Dictionary<Vector2, WorldMapCell>(); 
		
		// ActiveTiles is static and is replaced with a fresh dictionary here; it maps "x_y" keys
		// to the tiles currently on screen.
		ClickableTile.ActiveTiles = new Dictionary<string, ClickableTile>(); 
		UnusedTiles = new Stack<Transform>();
		
		// Example: SizeX 99 with CellSizeX 10 gives 10 columns per area.
		CellColumns = SizeX / CellSizeX +1;
		CellRows = SizeY / CellSizeY +1;
		// Builds the home area and the visible remote areas before any event handler is attached.
		HandleOnRemoteWorldsUpdated(GameApi.Instance.RemoteWorlds);

		// These are static events, so each subscription has a matching removal in OnDestroy;
		// otherwise they would keep calling into this object after it is destroyed.
		MapEventAddCity.OnEvent += HandleOnAddCity;
        MapEventRemoveCity.OnEvent += HandleOnRemoveCity;
		MapEventBurnCity.OnEvent += HandleOnBurnCity;
		MapEventShieldCity.OnEvent += HandleOnShieldCity;
        MapEventAddResource.OnEvent += HandleOnAddResourceField;
        MapEventRemoveResource.OnEvent += HandleOnRemoveResourceField;
        MapEventCityLevel.OnEvent += HandleOnCityLevel;
		MapEventUpdateResourceCapacity.OnEvent += HandleOnResourceCapacityChanged;
		MapEventSubscribed.OnEvent += OnAreaSubscribed;
		MapEventUpdateResourceUnits.OnEvent += HandleOnMapEventUpdateResourceUnits;
        GameApi.Instance.OnBookmarkAdded += HandleOnBookmarkAdded;
        GameApi.Instance.OnBookmarkRemoved += HandleOnBookmarkRemoved;
        GameApi.Instance.OnRemoteWorldsUpdated += HandleOnRemoteWorldsUpdated;
        GameApi.Instance.OnCityWorldIdChanged += HandleOnCityWorldIdChanged;

        // Skipped when CameraJump has already positioned the camera.
        if (GameApi.Instance.PlayerCity != null && !SkipPlayerCityJump)
        {
            CameraJump(GameApi.Instance.PlayerCity.X, GameApi.Instance.PlayerCity.Y);
        }

        if (MaxProcessedTilesPerFrame == 0)
        {
        	MaxProcessedTilesPerFrame = int.MaxValue; 
        }
        
        // Scheduler jobs call back into TickTile by key.
        TileScheduler = new FFScheduler<string>(this.TickTile);
		// Builds the first tile window at once instead of waiting for camera movement.
		RecalculateCamera();
	}

	void HandleOnBookmarkRemoved (PlayerBookmark bookmark)
	{
		// Only toggles the marker on a tile already on screen; tiles out of view are not touched.
		string key = string.Concat(bookmark.X, "_", bookmark.Y);
		ClickableTile tile;
		if(ClickableTile.ActiveTiles.TryGetValue(key, out tile))
		{
			tile.BookmarkObject.SetActive(false);
		}
	}

	void HandleOnBookmarkAdded (PlayerBookmark bookmark)
	{
		string key = string.Concat(bookmark.X, "_", bookmark.Y);
		ClickableTile tile;
		if(ClickableTile.ActiveTiles.TryGetValue(key, out tile))
		{
			tile.BookmarkObject.SetActive(true);
		}
	}

	/// <summary>
	/// Scheduler callback; a tile that has scrolled out of view since the job was queued is
	/// skipped.
	/// </summary>
	private void TickTile(string key)
	{
		ClickableTile tile;
		if (ClickableTile.ActiveTiles.TryGetValue(key, out tile))
		{
			tile.Tick();
		}
	}

	private void TickTile(int x, int y)
	{
		TickTile(string.Concat(x, "_", y));
	}
	
	/// <summary>
	/// Mirrors the subscriptions made in Start. GameApi may already be gone during teardown, so its
	/// events are removed only when Instance is not null.
	/// </summary>
	private void OnDestroy()
	{
		MapEventAddCity.OnEvent -= HandleOnAddCity;
        MapEventRemoveCity.OnEvent -= HandleOnRemoveCity;
		MapEventBurnCity.OnEvent -= HandleOnBurnCity;
		MapEventShieldCity.OnEvent -= HandleOnShieldCity;
        MapEventAddResource.OnEvent -= HandleOnAddResourceField;
        MapEventRemoveResource.OnEvent -= HandleOnRemoveResourceField;
        MapEventCityLevel.OnEvent -= HandleOnCityLevel;
		MapEventUpdateResourceCapacity.OnEvent -= HandleOnResourceCapacityChanged;
		MapEventSubscribed.OnEvent -= OnAreaSubscribed;
		MapEventUpdateResourceUnits.OnEvent -= HandleOnMapEventUpdateResourceUnits;
        
        var api = GameApi.Instance;
        if (api != null)
        {
            api.OnBookmarkAdded -= HandleOnBookmarkAdded;
            api.OnBookmarkRemoved -= HandleOnBookmarkRemoved;
            api.OnRemoteWorldsUpdated -= HandleOnRemoteWorldsUpdated;
            api.OnCityWorldIdChanged -= HandleOnCityWorldIdChanged;
        }
	}

    /// <summary>
    /// True when the focused cell and the cell under t share at least one related position string;
    /// the loop returns on the first common element, so it acts as Any(). False when no cell is
    /// focused or t lies outside every created cell.
    /// </summary>
    public bool CurrentCellContainsWorldPointRelated(Transform t)
    {
        WorldMapCell current = CurrentCell4Real;
        WorldMapCell newCell = null;
        if (current != null && Cells.TryGetValue(CameraPositionToCellPosition(t.position), out newCell))
        {
            var commonPositions = current.RelatedPositionString.Intersect(newCell.RelatedPositionString);

            foreach (string commonPosition in commonPositions)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Iterates a snapshot of ActiveTiles.Values. Tiles whose cell belongs to no visible world
    /// (WorldId 0) share one empty WorldMapTile, created on first need; the rest re-read their data
    /// through ReInitialize.
    /// </summary>
    private void ReinitializeActiveTiles()
    {
        List<ClickableTile> tiles = new List<ClickableTile>(ClickableTile.ActiveTiles.Values);
        WorldMapTile wmt = null;

        foreach (ClickableTile tile in tiles)
        {
            if (tile.Cell.WorldId == 0)
            {
                // swap to a fake tile if need be
                if (wmt == null)
                {
                    wmt = new WorldMapTile();
                }
                tile.Initialize(wmt);
            }
            else
            {
                tile.ReInitialize();
            }
        }
    }

    /// <summary>
    /// Both ids are ignored; any change of the city's world re-initializes every active tile.
    /// </summary>
    public void HandleOnCityWorldIdChanged(int newWorldId, int oldWorldId)
    {
        ReinitializeActiveTiles();
    }

    /// <summary>
    /// Clears and refills WorldMaps and reassigns cell ownership. The home world goes at area
    /// (0,0), then each area of each visible remote world gets a rectangle and a cell block. Worlds
    /// that are not visible lose their cells' ownership and cached data through DisableCells.
    /// </summary>
    public void HandleOnRemoteWorldsUpdated(RemoteWorldData[] data)
    {
        long now = GameApi.Instance.GetServerTime();

        // Padding of two tile widths and three tile heights added around each rectangle.
        var borderMargin = new Vector3(TileSizeX * 2, TileSizeY * 3);
        // World y falls as tile rows grow, so the two corners are sorted per axis into localMin
        // and localMax. Example: TileSizeX 2, TileSizeY 1 and SizeX = SizeY = 99 give corners
        // (0,0) and (100,-100), so localMin (0,-100), localMax (100,0) and diff (100,100).
        var max = CoordinatesToWorldPosition(0, 0, float.NegativeInfinity);
        var min = CoordinatesToWorldPosition(SizeX + 1, SizeY + 1, float.NegativeInfinity);
        var localMin = new Vector3(Mathf.Min(max.x, min.x), Mathf.Min(max.y, min.y));
        var localMax = new Vector3(Mathf.Max(max.x, min.x), Mathf.Max(max.y, min.y));
        var diff = localMax - localMin;
        var maps = this.WorldMaps;
        maps.Clear();
        maps.Add(new WorldMapRectangle { AreaX = 0, AreaY = 0, Id = GameApi.Instance.WorldId, Name = string.Empty, Min = localMin - borderMargin, Max = localMax + borderMargin, Accessible =  true});
        CreateCells(0, 0, GameApi.Instance.WorldId);
        
        foreach (var server in data)
        {
            bool visible = server.IsVisible(now);
            bool accessible = server.IsAccessible(now);

            if (visible)
            {
                foreach (var area in server.Areas)
                {
                    // Each area string must be "x,y"; int.Parse throws on anything else. The
                    // offset uses -diff.y because area rows go down in world space: with diff
                    // (100,100), area (1,2) is shifted by (100,-200).
                    var areaValues = area.Split(',');
                    var areaX = int.Parse(areaValues[0]);
                    var areaY = int.Parse(areaValues[1]);
                    var centerPos = new Vector3(areaX * diff.x, areaY * -diff.y, 0);
                    maps.Add(new WorldMapRectangle { Id = server.Id, AreaX = areaX, AreaY = areaY, Name = server.Name, Min = (localMin + centerPos) - borderMargin, Max = (localMax + centerPos) + borderMargin, Accessible = accessible });
                    CreateCells(areaX, areaY, server.Id);
                }
            }
            else
            {
                DisableCells(server.Id);
            }
        }

        // Tiles already on screen may now belong to another world or to none.
        ReinitializeActiveTiles();

        // Requests data again for the cell at CurrentCell, so the subscription reflects areas that
        // became visible or hidden.
        WorldMapCell currentCell = null;
        if (Cells != null)
        {
            if (Cells.TryGetValue(CurrentCell, out currentCell))
            {
                RequestCellData(currentCell);
            }
        }
    }

	/// <summary>
	/// Capacity goes to the on-screen tile and to the cache entry. A Level of 0 leaves the level
	/// unchanged; any other level is written only when it differs.
	/// </summary>
	private void HandleOnResourceCapacityChanged(MapEventUpdateResourceCapacity data)
	{
		ClickableTile tile = null;
		if(ClickableTile.ActiveTiles.TryGetValue(string.Concat(data.Data.X, "_", data.Data.Y), out tile)) 
		{
			tile.UpdateResourceCapacity(data.Data.Capacity);
			if(data.Data.Level != 0 && tile.GetLevel() != data.Data.Level)
            {
                tile.SetLevel(data.Data.Level);
            }
		}
		
		WorldMapTile wmt = MapCache.Get(data.Data.X, data.Data.Y);
		if (wmt.ResourceField != null)
		{
			wmt.ResourceField.Capacity = data.Data.Capacity;
            if (data.Data.Level != 0 && wmt.ResourceField.Level != data.Data.Level)
            {
                wmt.ResourceField.Level = data.Data.Level;
            }
		}

        // Refreshes the info panel only when the event's coordinates equal the selected ones.
        if (OnSelectedTileChanged != null && UIWorldMapHandler.CurrentX == data.Data.X && UIWorldMapHandler.CurrentY == data.Data.Y)
        {
            OnSelectedTileChanged(UIWorldMapHandler.CurrentInfo);
        }
    }

	/// <summary>
	/// The tile receives the raw values, while the cache keeps its MaxUnits when the event sends
	/// -1.
	/// </summary>
	private void HandleOnMapEventUpdateResourceUnits(MapEventUpdateResourceUnits data)
	{
        ClickableTile tile = null;
		if(ClickableTile.ActiveTiles.TryGetValue(string.Concat(data.Data.X, "_", data.Data.Y), out tile)) 
        {
            tile.UpdateUnitsCount(data.Data.Units, data.Data.MaxUnits);
		}
		WorldMapTile wmt = MapCache.Get(data.Data.X, data.Data.Y);
		if (wmt.ResourceField != null)
		{
			wmt.ResourceField.Units = data.Data.Units;
			if (data.Data.MaxUnits != -1)
			{
				wmt.ResourceField.MaxUnits = data.Data.MaxUnits;
			}
		}
	}
    
	/// <summary>
	/// Drops the field from the cached entry, rebuilds the visible tile from it, and re-selects
	/// that tile when it is the selected one so the panel reflects the removal.
	/// </summary>
	private void HandleOnRemoveResourceField(MapEventRemoveResource data)
    {
        WorldMapTile wmt = MapCache.Get(data.Data.X, data.Data.Y);
        if (wmt.ResourceField != null)
        {
            wmt.ResourceField = null;
        }
        
        ClickableTile tile = null;
		if(ClickableTile.ActiveTiles.TryGetValue(string.Concat(data.Data.X, "_", data.Data.Y), out tile)) 
        {
			tile.Initialize(wmt);
            if (UIWorldMapHandler.CurrentX == data.Data.X && UIWorldMapHandler.CurrentY == data.Data.Y)
            {
                UIWorldMapHandler.Select(tile);
            }
		}
    }

    /// <summary>
    /// Replaces the cache entry at the field's position with a fresh grass tile holding the field,
    /// then blocks neighbouring tiles for ENDGAME and JUNKYARD classes.
    /// </summary>
    private void HandleOnAddResourceField(MapEventAddResource data)
    {
        WorldMapTile wmt = new WorldMapTile { ResourceField = data.Data, GroundType = BackgroundTileType.GRASS };
        MapCache.Set(data.Data.X, data.Data.Y, wmt);
        ClickableTile tile = null;
        if (ClickableTile.ActiveTiles.TryGetValue(string.Concat(data.Data.X, "_", data.Data.Y), out tile))
        {
            tile.Initialize(wmt);
            if (UIWorldMapHandler.CurrentX == data.Data.X && UIWorldMapHandler.CurrentY == data.Data.Y)
            {
                // Selects the building here, whereas the removal handlers select the tile.
                UIWorldMapHandler.Select(tile.GetBuilding());
            }
        }

        // mark 7x5 region as unusable for building
        if (data.Data.ResourceClass == ResourceClass.ENDGAME)
        {
            // One Blocked instance is shared by every padded position. The loops cover 7 by 5
            // positions and skip the centre, so 34 tiles are marked, overwriting any city or field
            // cached there.
            wmt = new WorldMapTile { GroundType = BackgroundTileType.GRASS, Blocked = true };
            
            for (var y = data.Data.Y - ENDGAME_GOAL_PADDING_Y; y <= data.Data.Y + ENDGAME_GOAL_PADDING_Y; y++)
            {
                for (var x = data.Data.X - ENDGAME_GOAL_PADDING_X; x <= data.Data.X + ENDGAME_GOAL_PADDING_X; x++)
                {
                    if (x == data.Data.X && y == data.Data.Y)
                    {
                        continue;
                    }

                    MapCache.Set(x, y, wmt);
                    if (ClickableTile.ActiveTiles.TryGetValue(string.Concat(x, "_", y), out tile))
                    {
                        tile.Initialize(wmt);
                    }
                }
            }
        }
        else if (data.Data.ResourceClass == ResourceClass.JUNKYARD)
        {
            wmt = new WorldMapTile { GroundType = BackgroundTileType.GRASS, Blocked = true };
            // Offsets are left, right and y - 1, giving three blocked neighbours.
            int[,] paddingArray = new int[,] { { -1, 0 }, { 1, 0 }, { 0, -1 } };
            for (int i = 0; i < 3; i++)
            {
                int x = data.Data.X + paddingArray[i, 0];
                int y = data.Data.Y + paddingArray[i, 1];
                MapCache.Set(x, y, wmt);
                if (ClickableTile.ActiveTiles.TryGetValue(string.Concat(x, "_", y), out tile))
                {
                    tile.Initialize(wmt);
                }
            }
        }
    }

    /// <summary>
    /// The city is found by owner id, not by coordinates, and an unknown player is ignored. The
    /// tile ticks now and, if the burn ends in the future, ticks again at that server time to clear
    /// the effect.
    /// </summary>
    private void HandleOnBurnCity(MapEventBurnCity data)
    {
        WorldMapTile wmt = MapCache.GetByPlayerId(data.Data.PlayerId);
        if (wmt != null)
        {
            wmt.BurnUntil = data.Data.Burning;
            string key = string.Concat(wmt.City.X, "_", wmt.City.Y);
            TickTile(key);
            if (GameApi.Instance.GetServerTime() < wmt.BurnUntil)
            {
                TileScheduler.AddJob(wmt.BurnUntil, key);
            }
        }
    }

    /// <summary>
    /// Same pattern as burning, also storing the holiday flag; only the shield end time is
    /// scheduled.
    /// </summary>
    private void HandleOnShieldCity(MapEventShieldCity data)
    {
        WorldMapTile wmt = MapCache.GetByPlayerId(data.Data.PlayerId);
        if (wmt != null)
        {
            wmt.ShieldUntil = data.Data.Shield;
            wmt.Holiday = data.Data.Holiday;
            string key = string.Concat(wmt.City.X, "_", wmt.City.Y);
            TickTile(key);
            if (GameApi.Instance.GetServerTime() <  wmt.ShieldUntil)
            {
                TileScheduler.AddJob(wmt.ShieldUntil, key);
            }
        }
    }

    #region RPC response related

    /// <summary>
    /// The level is stored in the cache even when the city is off screen; the tile and the
    /// selection panel change only when it is visible.
    /// </summary>
    private void HandleOnCityLevel(MapEventCityLevel data)
    {
        WorldMapTile wmt = MapCache.GetByPlayerId(data.Data.PlayerId);
        string key = null;
        if (wmt != null)
        {
            wmt.City.Level = data.Data.Level;
            key = string.Concat(wmt.City.X, "_", wmt.City.Y);
        }

        ClickableTile tile;
        if (key != null && ClickableTile.ActiveTiles.TryGetValue(key, out tile))
        {
            tile.SetLevel(wmt.City.Level);
            if (OnSelectedTileChanged != null && UIWorldMapHandler.SelectedBuilding == tile.GetBuilding())
            {
                OnSelectedTileChanged(UIWorldMapHandler.CurrentInfo);
            }
        }
    }
	
	/// <summary>
	/// Builds a new cache entry from the event, replacing anything at that position. It schedules a
	/// tick at each burn or shield end time still in the future, so the tile refreshes when they
	/// expire.
	/// </summary>
	private void HandleOnAddCity(MapEventAddCity data)
	{
        WorldMapTile wmt = new WorldMapTile
        {
            City = data.Data,
            GroundType = BackgroundTileType.GRASS,
            BurnUntil = data.Data.Burning,
            ShieldUntil = data.Data.Shield,
			Holiday = data.Data.Holiday
        };
        MapCache.Set(data.Data.X, data.Data.Y, wmt);
        ClickableTile tile = null;
		string key = string.Concat(data.Data.X, "_", data.Data.Y);
        if (ClickableTile.ActiveTiles.TryGetValue(key, out tile))
        {
            tile.Initialize(wmt);
            // Requires IsSelected as well as matching coordinates, unlike the other handlers.
            if (UIWorldMapHandler.IsSelected && UIWorldMapHandler.CurrentX == data.Data.X && UIWorldMapHandler.CurrentY == data.Data.Y) 
            {
                // from the add city event is what usually triggers the popup after building a city so we use tile.GetBuilding() to initialize the popup to sent data properly
                UIWorldMapHandler.Select(tile.GetBuilding());
            }
        }

        long serverTime = GameApi.Instance.GetServerTime();
		if (data.Data.Burning > serverTime)
		{
			TileScheduler.AddJob(data.Data.Burning, key);
		}
		if (data.Data.Shield > serverTime)
		{
			TileScheduler.AddJob(data.Data.Shield, key);
		}
    }

	/// <summary>
	/// Clears city, burn and shield and resets the ground to grass; an entry with no city is left
	/// as it is, but the tile is still re-initialized.
	/// </summary>
	private void HandleOnRemoveCity(MapEventRemoveCity data)
    {
        WorldMapTile wmt = MapCache.Get(data.Data.X, data.Data.Y);
        if (wmt.City != null)
        {
            wmt.City = null;
            wmt.GroundType = BackgroundTileType.GRASS;
            wmt.BurnUntil = 0;
            wmt.ShieldUntil = 0;
        }

        ClickableTile tile = null;
        if (ClickableTile.ActiveTiles.TryGetValue(string.Concat(data.Data.X, "_", data.Data.Y), out tile))
        {
            tile.Initialize(wmt);
            if (UIWorldMapHandler.CurrentX == data.Data.X && UIWorldMapHandler.CurrentY == data.Data.Y) 
            {
                UIWorldMapHandler.Select(tile);
            }
        }
    }

    #endregion

    /// <summary>
    /// Takes the tile coordinate under the camera, tracks which world the camera is in, and
    /// rebuilds the tile window around it.
    /// </summary>
    private void RecalculateCamera()
    {
    	// Current Position Calculation
        Vector2 CurrentPosition = CameraPositionToCoord(WorldMapCamera.transform.position); 

        // Stops every coroutine on this component whenever the view is rebuilt.
        base.StopAllCoroutines();
        int newWorldId = GameApi.Instance.WorldIdForCoordinates((int) CurrentPosition.x, (int) CurrentPosition.y);
        if (LastWorldId != newWorldId)
        {
            // Shows no notification on the first detection (LastWorldId 0) or for a world that is
            // not visible; the overlay is told about every change.
            if (LastWorldId != 0 && GameApi.Instance.IsWorldVisible(newWorldId)) {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.remote.entering_server", newWorldId));
            }
            UIOverlay.Instance.WorldIdChanged(newWorldId, LastWorldId);
            LastWorldId = newWorldId;
        }

		// The window starts half a view before the camera coordinate, and ViewSizeX/2 is integer
		// division. Example: camera x 50 with ViewSizeX 20 gives startX 40.
		CreateTiles( (int)Math.Floor((CurrentPosition.x - ViewSizeX/2)),  (int)Math.Floor((CurrentPosition.y - ViewSizeY/2)) );
		
		// Update the last up
		LastUpdateCameraPosition = WorldMapCamera.transform.position;

	}

	/// <summary>
	/// Transforms of despawned tiles, reused before any new tile is spawned from the prefab.
	/// </summary>
	private Stack<Transform> UnusedTiles;
	
	/// <summary>
	/// Works on a snapshot of the active tiles. First it recycles tiles outside the inclusive range
	/// startX..startX+ViewSizeX, then it fills every missing key from startX to
	/// startX+ViewSizeX+ViewOffset-1. Example: startX 40, ViewSizeX 20 and ViewOffset 2 loop x from
	/// 40 to 61.
	/// </summary>
	private void CreateTiles(Int32 startX, Int32 startY)
	{
		GameApi api = GameApi.Instance;

		IList<ClickableTile> ActiveTiles = new List<ClickableTile>(ClickableTile.ActiveTiles.Values);

		foreach (ClickableTile tile in ActiveTiles) 
		{
			if (tile.CoordX < startX || tile.CoordY < startY || tile.CoordX > startX + ViewSizeX || tile.CoordY > startY + ViewSizeY) 
			{
				UnusedTiles.Push(tile.transform);
				
				tile.OnDespawned();
			}
		}

		// A world block spans SizeX+1 columns and SizeY+1 rows of tile coordinates.
		int worldPointWidth = SizeX + 1;
		int worldPointHeight = SizeY + 1;

		for (Int32 x = startX; x < startX + ViewSizeX + ViewOffset; x++) 
		{
			for (Int32 y = startY; y < startY + ViewSizeY + ViewOffset; y++) 
			{
				Int32 leftWorldId = 0;
				// On the first column or row of a block, the id of the neighbouring world to the
				// left or above is looked up; elsewhere it stays 0. C# % gives 0 for negative
				// multiples too, so blocks left of the origin behave the same.
				if (x % worldPointWidth == 0)
				{
					leftWorldId = api.WorldIdForCoordinates(x - 1, y);
				}
				Int32 topWorldId = 0;
				if (y % worldPointHeight == 0)
				{
					topWorldId = api.WorldIdForCoordinates(x, y - 1);
				}

				// Tiles that already exist are left untouched, so they are not re-initialized with
				// neighbour ids.
				if (!ClickableTile.ActiveTiles.ContainsKey(string.Concat(x, "_", y))) 
				{
					Transform newTile;
					
					if (UnusedTiles.Count > 0) 
					{
						newTile = UnusedTiles.Pop();
						// A reused transform only gets a new position here; its script is
						// re-initialized below.
						newTile.position = CoordinatesToWorldPosition(x,y);
					} 
					else 
					{
				        newTile = (Transform)PoolBoss.SpawnOutsidePool(GroundPrefab, CoordinatesToWorldPosition(x,y), Quaternion.identity);
					}

                    ClickableTile newScript = newTile.gameObject.GetComponent<ClickableTile>();
                    newScript.CoordX = x;
                    newScript.CoordY = y;
                    // CoordinateToCell throws if no cell exists at this position.
                    newScript.Cell = CoordinateToCell (x, y);
					newScript.Initialize(MapCache.Get(x,y), leftWorldId, topWorldId);
				}
			}
		}
	}

    /// <summary>
    /// Detaches every cell of the world (WorldId 0) and clears its area from the cache; the cells
    /// stay in the dictionary.
    /// </summary>
    private void DisableCells(int worldId)
    {
        foreach (WorldMapCell cell in Cells.Values)
        {
            if (cell.WorldId == worldId)
            {
                cell.WorldId = 0;
                MapCache.ClearArea(cell.Position.PosX, cell.Position.PosY);
            }
        }
    }

    /// <summary>
    /// Area (keyX,keyY) owns CellColumns by CellRows cells. A ring of BorderMargin/2 cells around
    /// it is created but keeps its current WorldId (0 if new). Example: CellColumns 5, BorderMargin
    /// 2, keyX 1: cells 4 to 10 exist and cells 5 to 9 get worldId.
    /// </summary>
    private void CreateCells(int keyX, int keyY, int worldId)
    {
        int margin = BorderMargin / 2;
        int startingCellX = keyX * CellColumns;
        int endingCellX = startingCellX + CellColumns;
        int startingCellY = keyY * CellRows;
        int endingCellY = startingCellY + CellRows;
        int minX = startingCellX - margin;
        int maxX = endingCellX + margin;
        int minY = startingCellY - margin;
        int maxY = endingCellY + margin;
        Vector2 cellIndex = Vector2.zero;
        WorldMapCell cell;
        for (int i = minX; i < maxX; i++)
        {
            for (int j = minY; j < maxY; j++)
            {
                cellIndex = new Vector2(i, j);
                // get cell
                if (!Cells.TryGetValue(cellIndex, out cell))
                {
                    cell = new WorldMapCell
                    {
                        WorldId = 0,
                        Position = new WorldMapCellCoordinates { TilePosX = i * CellSizeX, TilePosY = j * CellSizeY, PosX = i, PosY = j }
                    };
                    Cells.Add(cellIndex, cell);
                }
                // Only the core block is assigned, so rings that overlap a neighbouring area's
                // core do not change its owner.
                if (i >= startingCellX && i < endingCellX && j >= startingCellY && j < endingCellY)
                {
                    cell.WorldId = worldId;
                }
            }
        }
    }

    /// <summary>
    /// Acts only while logged in. It builds a new pending map from the cell's related area keys
    /// that lie in a visible world: known keys keep their pending flag, new ones start pending, and
    /// the count is the number of pending keys.
    /// </summary>
    private void RequestCellData(WorldMapCell cell)
    {
        var serverTime = GameApi.Instance.GetServerTime();
        if (_RequestingCells == null)
        {
            _RequestingCells = new Dictionary<string, bool>();
        }

        if (GameApi.Instance != null && GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN)
        {
            _RequestingCount = 0;
            Dictionary<string, bool> newOne = new Dictionary<string, bool>();
            
            List<string> keesToSubscribe = new List<string>();
            
            foreach (var p in cell.RelatedPositionString)
            {
                if (!IsRealCellKey(p, serverTime))
                {
                    continue;
                }
                
                keesToSubscribe.Add(p);
                
                bool oldValue;
                if (_RequestingCells.TryGetValue(p, out oldValue))
                {
                    newOne[p] = oldValue;
                    if (oldValue)
                    {
                        _RequestingCount++;
                    }
                }
                else
                {
                    newOne[p] = true;
                    _RequestingCount++;
                }
            }

            // MapCache receives the new and old key sets before the old map is replaced.
            MapCache.Adjust(newOne.Keys, _RequestingCells.Keys);

            _RequestingCells = newOne;

            if (this.OnSubscribeCountChanged != null)
            {
                OnSubscribeCountChanged(_RequestingCount);
            }

            // Only the filtered keys are subscribed, and DataRequestSent records that a request
            // was made for the cell.
            GameApi.Instance.SubscribeAreas(keesToSubscribe.ToArray(), true);
            cell.DataRequestSent = true;

            if (this.OnCellChanged != null)
            {
                OnCellChanged(cell);
            }
        }
    }

    /// <summary>
    /// Reads the key "x,y" as cell indices and floors them by the cells per area to find the area.
    /// Example: with 5 columns and 5 rows, "-3,7" maps to area "-1,1". Area 0,0 is the home world
    /// and is always accepted; any other area must be listed by a visible remote world.
    /// </summary>
    private bool IsRealCellKey(string key, long now)
    {
        var keyValuesStr = key.Split(',');
        var keyX = Mathf.FloorToInt(float.Parse(keyValuesStr[0]) / CellColumns);
        var keyY = Mathf.FloorToInt(float.Parse(keyValuesStr[1]) / CellRows);
        
        if (keyX == 0 && keyY == 0)
        {
            return true;
        }
        
        var areaKey = keyX + "," + keyY;
        
        foreach (var data in GameApi.Instance.RemoteWorlds)
        {
            // if the world is visible and it contains this cell
            if (data.IsVisible(now) && Array.IndexOf(data.Areas, areaKey) >= 0)
            {
                return true;
            }
        }
        
        return false;
    }

	/// <summary>
	/// Area key mapped to whether it still awaits subscription confirmation; replaced by
	/// RequestCellData.
	/// </summary>
	private Dictionary<string, bool> _RequestingCells ;

	private int _RequestingCount;

	/// <summary>
	/// Confirms a pending area once: the flag turns false and the count drops by one. Repeated or
	/// unknown confirmations change nothing.
	/// </summary>
	private void OnAreaSubscribed(MapEventSubscribed subscribed)
	{
        var area = subscribed.Data.Area;
        bool oldValue = false;
        if (_RequestingCells.TryGetValue(area, out oldValue))
        {
            if (oldValue)
            {
                _RequestingCells[area] = false;
                _RequestingCount--;
                if (this.OnSubscribeCountChanged != null)
                {
                    OnSubscribeCountChanged(_RequestingCount);
                }
            }
        }
	}

	/// <summary>
	/// Moves the camera to a tile coordinate, keeping its z, flags a rebuild for the next Update
	/// and focuses the cell. The cell index uses integer division, which truncates toward zero for
	/// negative coordinates, unlike the floored CoordinateToCell.
	/// </summary>
	public void CameraJump (Int32 coordX, Int32 coordY) 
	{
	    SkipPlayerCityJump = true;
		ShouldRecalculate = true;
	    DisableLogging.Logger.Log("CameraJump x:" + coordX + " y:" + coordY);
		// Move the camera
		WorldMapCamera.transform.position = CoordinatesToWorldPosition(coordX, coordY, WorldMapCamera.transform.position.z);
		ChangeRemoteCell(new Vector2(coordX / CellSizeX, coordY / CellSizeY));
	}
	
	/// <summary>
	/// The cell at CurrentCell, or null when it does not exist or is not focused.
	/// </summary>
	public WorldMapCell CurrentCell4Real
    {
        get
        {
            WorldMapCell current = null;
            if (Cells.TryGetValue(CurrentCell, out current) && 
                current.Focused)
            {
                return current;
            }
            return null; 
        }
        
    }
	
	/// <summary>
	/// Does nothing if the target cell does not exist or is already focused; CurrentCell then stays
	/// unchanged and Update retries every frame. Data is requested before the focus moves, and the
	/// old CurrentCell must exist in Cells.
	/// </summary>
	private void ChangeRemoteCell(Vector2 CurrentCellPosition)
	{
        WorldMapCell current = null;
        if (Cells != null &&
            Cells.TryGetValue(CurrentCellPosition, out current) && 
            !current.Focused)
        {
            RequestCellData(current);
            current.Focused = true;
            Cells[CurrentCell].Focused = false;
            CurrentCell = CurrentCellPosition;
        }
	}
	
	private void Update()
	{
	    // Scheduled tile ticks run before the camera checks.
	    TileScheduler.ProcessJobs();

        Vector3 currentCamPosition = WorldMapCamera.transform.position;
        // Current Position Calculation
        Vector2 CurrentCellPosition =CameraPositionToCellPosition(currentCamPosition);

        if (CurrentCell != CurrentCellPosition)
        {
            ChangeRemoteCell(CurrentCellPosition);
        }

        // Only recalculate if the camera has moved more than 3 units or a recalculation was requested.
        if ((Vector3.Distance(WorldMapCamera.transform.position, LastUpdateCameraPosition) > 3f) || ShouldRecalculate)
		{
			RecalculateCamera();
			ShouldRecalculate = false;
		}

        // Clicks are resolved by converting the mouse position to a tile coordinate and calling
        // that tile's OnMouseUp directly.
        if (Input.GetMouseButtonUp(0))
        {
            // execute manual mouse up
            Vector2 clickTilePosition = ScreenToTile(Input.mousePosition);
            ClickableTile tile;
            if (ClickableTile.ActiveTiles.TryGetValue(string.Concat((int)Math.Floor(clickTilePosition.x), "_", (int)Math.Floor(clickTilePosition.y)), out tile))
            {
                tile.OnMouseUp();
            }
        }
	}
	
	/**
	 * Returns the cell that contains the given tile coordinates
	 */
	private WorldMapCell CoordinateToCell (Int32 coordX, Int32 coordY)
	{
		// Float division and then floor keep negative coordinates in the right cell: with
		// CellSizeX 10, coordinate -1 gives cell -1, not 0. Throws KeyNotFoundException when the
		// cell was never created.
		Int32 cellX = (Int32)Math.Floor((double)(coordX / (float)CellSizeX));
		Int32 cellY = (Int32)Math.Floor((double)(coordY / (float)CellSizeY));
		return Cells[new Vector2(cellX, cellY)];
	}
	/// <summary>
	/// Returns the coordinates unchanged.
	/// </summary>
	private Vector2 CoordinateToCellPosition (Int32 coordX, Int32 coordY)
	{
		return new Vector2 (coordX, coordY);
	}
	
	/// <summary>
	/// Each tile column advances TileSizeX/2 in world x, so a cell spans TileSizeX*CellSizeX/2.
	/// Rows advance TileSizeY downward, hence the negated y. Example: TileSizeX 2, TileSizeY 1,
	/// cell size 10: position (25,-13) gives cell (2,1).
	/// </summary>
	public Vector2 CameraPositionToCellPosition(Vector3 position)
	{
	    float cameraX = TileSizeX * CellSizeX / 2;
	    float cameraY = TileSizeY * CellSizeY;
	    return new Vector2((Int32)Math.Floor((double)(position.x / cameraX)),
	                                (Int32)Math.Floor((double)(-position.y / cameraY)));
	}
	
	/// <summary>
	/// Inverts CoordinatesToWorldPosition but ignores the half-tile lift of odd columns. Example:
	/// TileSizeX 2, TileSizeY 1: (25,-13) gives coordinate (25,13).
	/// </summary>
	public Vector2 CameraPositionToCoord(Vector3 position)
	{
		return new Vector2 ((Int32)Math.Floor((double)(position.x / TileSizeX * 2)) , 
		                    (Int32)Math.Floor((double)(-position.y / TileSizeY)) );
	}

	/// <summary>
	/// Halves x before flooring, then passes the result through the integer overload.
	/// </summary>
	private Vector2 CoordinateToCellPosition (float coordX, float coordY)
	{
		return CoordinateToCellPosition ((Int32)Math.Floor ((double)(coordX / 2f)), (Int32)Math.Floor ((double)coordY));
	}
	
	// Converting Isometric world coordinates to a 2D tile coordinates
	private Vector2 ScreenToTile (float screenX, float screenY, float screenZ = 0.0f)
	{
		// Both overloads map through the camera's screen-to-world conversion and then WorldToTile.
		return WorldToTile (WorldMapCamera.ScreenToWorldPoint (new Vector3 (screenX, screenY, screenZ)));
	}
	private Vector2 ScreenToTile (Vector3 screen)
	{
		return WorldToTile (WorldMapCamera.ScreenToWorldPoint (new Vector3 (screen.x, screen.y, 0)));
	}
	/// <summary>
	/// Splits world space into TileSizeX by TileSizeY rectangles, each holding one odd-column
	/// diamond and four corner triangles of even-column diamonds. The fractional offsets, tested
	/// against the 0.5 and 1.5 diagonals, pick which one. Example: TileSizeX 2, TileSizeY 1, world
	/// (3,-2.5): offsets (0.5,0.5) fall inside, giving (3,3), which CoordinatesToWorldPosition maps
	/// back to (3,-2.5).
	/// </summary>
	private Vector2 WorldToTile (Vector3 world)
	{
		Vector2 tilePosition = new Vector2 (world.x / TileSizeX, world.y / TileSizeY);
		Vector2 tilePositionRounded = new Vector2 ((Single)Math.Floor (tilePosition.x), (Single)Math.Floor (tilePosition.y));
		Vector2 distance = tilePosition - tilePositionRounded;

		int isoCoordX, isoCoordY;
		// top corner
		if (distance.x + distance.y < 0.5f) {
			isoCoordX = (int)tilePositionRounded.x * 2;
			isoCoordY = -(int)tilePositionRounded.y + 1;
		}
		// bottom corner
		else if (distance.x + distance.y >= 1.5f) {
			isoCoordX = (int)tilePositionRounded.x * 2 + 2;
			isoCoordY = -(int)tilePositionRounded.y;
		}
		// right corner
		else if (1 - distance.x + distance.y < 0.5f) {
			isoCoordX = (int)tilePositionRounded.x * 2 + 2;
			isoCoordY = -(int)tilePositionRounded.y + 1;
		}
		// left corner
		else if (1 - distance.x + distance.y >= 1.5f) {
			isoCoordX = (int)tilePositionRounded.x * 2;
			isoCoordY = -(int)tilePositionRounded.y;
		}
		// inside the rectangle:
		else {
			isoCoordX = (int)tilePositionRounded.x * 2 + 1;
			isoCoordY = -(int)tilePositionRounded.y + 1;
		}
		return new Vector2 (isoCoordX, isoCoordY - 1);
	}
	
	/// <summary>
	/// Odd columns are lifted by half a tile height so the columns interlock. Example: TileSizeX 2,
	/// TileSizeY 1: (3,3) gives x 3 and y -2.5.
	/// </summary>
	public Vector3 CoordinatesToWorldPosition (Int32 coordX, Int32 coordY, Single overwriteZ = Single.NegativeInfinity)
	{
		float inclineY = 0f;
		// % is negative for negative odd numbers, so this check catches those as well.
		if (coordX % 2 != 0) 
		{
			inclineY = TileSizeY / 2.0f;
		}
		float x = (coordX * TileSizeX/2f);
		float y = -coordY * TileSizeY + inclineY;
		// Equals y/100, so rows further down get a smaller z. Passing negative infinity as
		// overwriteZ keeps this derived z.
		float z = -(-y / 100f);

		if (overwriteZ != Single.NegativeInfinity)
			z = overwriteZ;
		
		return new Vector3 (x, y, z);
	}
	
	/// <summary>
	/// Instantiates the ground prefab as a child of this map, without the pooling that CreateTiles
	/// uses.
	/// </summary>
	private GameObject CreateBackgroundTile (Vector3 position)
	{
		GameObject tile = ((Transform)Instantiate (GroundPrefab, position, Quaternion.identity)).gameObject;
		tile.transform.parent = this.transform;
		return tile;
	}
    
    /// <summary>
    /// In the editor, draws each WorldMaps rectangle as a green wire box from its centre and size.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        
        foreach (var rect in WorldMaps)
            Gizmos.DrawWireCube((rect.Max + rect.Min)/2.0f, rect.Max - rect.Min);
    }
}
