/*
 * Drives one world-map tile. Initialize tints the tile by the world its cell belongs to and
 * replaces any pooled building with one for the tile's city or resource field. Tiles with neither
 * get a ground sprite chosen from a coordinate-based seed. Initialize also records the tile in the
 * static ActiveTiles lookup under an "x_y" key, shows the bookmark marker, and applies burning and
 * shield effects through Tick. OnDespawned reverses the lookup entry, the building and the
 * world-border registration. The Update and SetLevel methods forward later changes to the attached
 * building, and OnMouseUp either passes the click to that building or selects the empty tile.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DisableLogging;
using CALTAVIA.Network.Messages;

public class ClickableTile : MonoBehaviour, ITileInfoProvider
{
    public delegate void OnClickedHandler(ClickableTile tile);

    public static event OnClickedHandler OnClicked;

    /// <summary>
    /// Used as the row stride of the sprite seed in SetRandomPicture. For example, CoordX 10 and
    /// CoordY 2 give seed 10 + 2 * 767 = 1544.
    /// </summary>
    public static int MapWidth = 767;
    public static int MapHeight = 383;
    /// <summary>
    /// Added to the tile position for every spawned building, so the building sits 0.01 lower on z
    /// than the tile.
    /// </summary>
    private static Vector3 BuildingOffset = new Vector3(0, 0, -0.01f);

    /// <summary>
    /// Keyed by CoordX + "_" + CoordY. Initialize writes an entry and OnDespawned removes it. A
    /// later tile with the same coordinates overwrites the earlier entry.
    /// </summary>
    public static Dictionary<string, ClickableTile> ActiveTiles = new Dictionary<string, ClickableTile>();

    public int CoordX;
    public int CoordY;
    public WorldMapCell Cell;
    public Transform BuildingPrefab;
    public Transform ResourceFieldPrefab;
    public Transform EndgamePrefab;
    public Transform JunkyardPrefab;
    public ParticleSystem ParticlesBurning;
    public GameObject ShieldObject;
    public GameObject BookmarkObject;
    public Color ColorInBounds;
    public Color ColorOutOfBounds;
    public SpriteRenderer Renderer;
    public AudioClip SelectSound;
    public Sprite[] RandomSprites;
    public Sprite[] EndgameGroundSprites;

    private Transform AttachedBuilding;
    private WorldMapTile TileData;
    private string WorldBorderKey;

    /// <summary>
    /// Returns null when no tile with these coordinates is registered.
    /// </summary>
    public static ClickableTile GetActiveTile(int x, int y)
    {
        ClickableTile tile = null;
        ActiveTiles.TryGetValue(x + "_" + y, out tile);

        return tile;
    }

    /// <summary>
    /// Returns null when no building is attached, and also when the attached transform lacks the
    /// component.
    /// </summary>
    public ClickableWorldBuilding GetBuilding()
    {
        if (AttachedBuilding != null)
        {
            return AttachedBuilding.GetComponent<ClickableWorldBuilding>();
        }

        return null;
    }

    /// <summary>
    /// Builds a new list on every get. For a troop idling here: your own troop gives RecallMarch, a
    /// foreign non-intruder gives PlayerInfo, and a foreign intruder gives neither. A hostile troop
    /// adds Scout and Attack. An empty coordinate gives Camp, preceded by TeleportTo when the
    /// cell's world is accessible. Bookmark is appended last in every case.
    /// </summary>
    public List<ActionOption> OptionList
    {
        get 
		{ 
            var option = new List<ActionOption>();

			var troop = WorldMapTroops.GetIdlingTroopOnCoord(CoordX, CoordY);
            if (troop != null)
            {
				if (!troop.IsMine && !troop.IsIntruder()) {
					// player info not allowed for intruders since we cannot check alliance members rights
					option.Add (ActionOption.PlayerInfo);
				} 
				else if (troop.IsMine)
                {
					option.Add (ActionOption.RecallMarch);
                }

                if (troop.IsHostile)
                {
                    option.Add(ActionOption.Scout);
                    option.Add(ActionOption.Attack);
                }
            }
            else 
			{
				if (GameApi.Instance.IsWorldAccessible(Cell.WorldId)) {
					option.Add (ActionOption.TeleportTo);
				}
				option.Add (ActionOption.Camp);
            }

            var clampedCoordX = GameApi.Instance.ToClampedWorldCoordsX(CoordX);
            var clampedCoordY = GameApi.Instance.ToClampedWorldCoordsY(CoordY);

            option.Add(ActionOption.Bookmark);
            return option;
		} 
    }

    /// <summary>
    /// A WorldId of zero or below counts as outside the map. This turns the tile to
    /// ColorOutOfBounds and blocks selection in OnMouseUp.
    /// </summary>
    private bool IsInBounds()
    {
        return this.Cell.WorldId > 0;
    }

    /// <summary>
    /// Rebuilds the tile from its stored data. Does nothing until Initialize has run once.
    /// </summary>
    public void ReInitialize()
    {
        if (TileData != null) Initialize(TileData);
    }

    public void Initialize(WorldMapTile tile, int nX, int nY)
    {
        // Runs the tile setup first; the border overlay below is then handled on its own.
        Initialize(tile);

        // A pooled tile can carry a border key from earlier use, so the old overlay entry is
        // dropped before a new one may be registered.
        if (WorldBorderKey != null) UIOverlay.Instance.UnregisterWorldBorder(this, WorldBorderKey);
        // nX and nY are passed to IsWorldVisible as world ids, and zero means no neighbour. The nX
        // neighbour takes priority, registered with true, and nY is used only when nX doesn't
        // qualify. Both this tile's world and the neighbour's world must be visible.
        if ((GetWorldId() != 0) && nX != 0 && GameApi.Instance.IsWorldVisible(GetWorldId()) && GameApi.Instance.IsWorldVisible(nX))
            WorldBorderKey = UIOverlay.Instance.RegisterWorldBorder(this, nX, true);
        else if ((GetWorldId() != 0) && nY != 0 && GameApi.Instance.IsWorldVisible(GetWorldId()) && GameApi.Instance.IsWorldVisible(nY))
            WorldBorderKey = UIOverlay.Instance.RegisterWorldBorder(this, nY, false);
        else
            WorldBorderKey = null;

    }
    public void Initialize(WorldMapTile tile)
    {
        if (IsInBounds())
        {
            // The city's world gets ColorInBounds. GameApi's WorldId gets (blue + white) * 0.5 =
            // (0.5, 0.5, 1, 1), and any other world gets (1, 0.5, 0.5, 1).
            if (Cell.WorldId == GameApi.Instance.CityWorldId)
                Renderer.color = ColorInBounds;
            else if (Cell.WorldId == GameApi.Instance.WorldId)
                Renderer.color = (Color.blue + Color.white) * 0.5f;
            else
                Renderer.color = (Color.red + Color.white) * 0.5f;
        }
        else
        {
            Renderer.color = ColorOutOfBounds;
        }

        // Clears any building left from earlier data and re-enables the renderer. The branches
        // below may disable the renderer again.
        this.RemoveAllBuildings();

        // Priority order: city, then resource field, then blocked ground, then plain ground.
        if (tile.City != null)
        {
            CreateBuilding(tile.City);
        }
        else if (tile.ResourceField != null)
        {
            CreateResourceField(tile.ResourceField);
        }
        else if (tile.Blocked)
        {
            SetRandomPicture(EndgameGroundSprites);
        }
        else
        {
            SetRandomPicture(RandomSprites);
        }

        // Registration happens on every Initialize, including re-initialization of the same tile.
        ActiveTiles[this.CoordX + "_" + this.CoordY] = this;

        this.TileData = tile;

        // Bookmarks are compared against clamped coordinates, not the raw tile coordinates.
        var clampedCoordX = GameApi.Instance.ToClampedWorldCoordsX(CoordX);
        var clampedCoordY = GameApi.Instance.ToClampedWorldCoordsY(CoordY);

        BookmarkObject.SetActive(false);
        // Only USER bookmarks at this clamped position count. A bookmark W of zero or below
        // matches when GameApi's WorldId equals this tile's world; otherwise W must equal this
        // tile's world exactly. The loop stops at the first match.
        foreach (var mark in GameApi.Instance.Bookmarks)
        {
            if ((mark.Value.Type == CALTAVIA.Network.Objects.PlayerBookmark.BookmarkType.USER) && mark.Value.X == clampedCoordX && mark.Value.Y == clampedCoordY)
            {
                if (mark.Value.W <= 0 ? GameApi.Instance.WorldId == GetWorldId() : mark.Value.W == GetWorldId())
                {
                    BookmarkObject.SetActive(true);
                    break;
                }
            }
        }

        // Applies burning and shield state right away instead of waiting for the next external
        // Tick.
        Tick();
    }

    private void SetRandomPicture(Sprite[] sprites)
    {
        // Seeds the shared Unity generator from the coordinates so the same tile picks the same
        // sprite on every rebuild. The previous seed is restored so other users of Random keep
        // their sequence.
        var currentSeed = UnityEngine.Random.seed;
        UnityEngine.Random.seed = CoordX % MapWidth + CoordY * MapWidth;

        var index = UnityEngine.Random.Range(0, sprites.Length);
        UnityEngine.Random.seed = currentSeed;

        // A null entry in the sprite array hides the tile instead of drawing a sprite.
        if (sprites[index] == null)
        {
            Renderer.enabled = false;
        }
        else
        {
            Renderer.enabled = true;
            Renderer.sprite = sprites[index];
        }
    }

    /// <summary>
    /// Returns the building to the PoolBoss pool rather than destroying it, and clears the
    /// reference so GetBuilding returns null.
    /// </summary>
    private void RemoveAllBuildings()
    {
        Renderer.enabled = true;
        if (AttachedBuilding != null)
        {
            PoolBoss.Despawn(AttachedBuilding);
            AttachedBuilding = null;
        }
    }

    /// <summary>
    /// The prefab is chosen by resource class: ENDGAME and JUNKYARD have their own prefabs, and
    /// every other class uses ResourceFieldPrefab. ENDGAME buildings also receive the field level
    /// through EndgameGoalBuilding.
    /// </summary>
    private void CreateResourceField(MapEventAddResource.AddResourceData resourceField)
    {
        if (resourceField.ResourceClass == ResourceClass.ENDGAME)
        {
            AttachedBuilding = PoolBoss.Spawn(EndgamePrefab,  transform.position + BuildingOffset, Quaternion.identity, transform);
            AttachedBuilding.GetComponent<EndgameGoalBuilding>().Initialize(resourceField.Level);
        }
        else if (resourceField.ResourceClass == ResourceClass.JUNKYARD)
        {
            AttachedBuilding = PoolBoss.Spawn(JunkyardPrefab,  transform.position + BuildingOffset, Quaternion.identity, transform);
        }
        else
        {
            AttachedBuilding = PoolBoss.Spawn(ResourceFieldPrefab, transform.position + BuildingOffset, Quaternion.identity, transform);
        }

        var clickableBuilding = AttachedBuilding.GetComponent<ClickableWorldBuilding>();
        clickableBuilding.OwnerName = resourceField.ResourceType.ToString();
        clickableBuilding.ResourceFieldType = resourceField.ResourceType;
        clickableBuilding.ResourcesLeft = resourceField.Capacity;
        clickableBuilding.Units = resourceField.Units;
        clickableBuilding.UnitsMax = resourceField.MaxUnits;
        clickableBuilding.Type = resourceField.ResourceClass;
        clickableBuilding.CoordX = resourceField.X;
        clickableBuilding.CoordY = resourceField.Y;
        clickableBuilding.Tile = this;
        clickableBuilding.InitializeLabel();
        clickableBuilding.SetLevel(resourceField.Level);
        clickableBuilding.ConfigureVisuals();
        clickableBuilding.FromWorldId = GetWorldId();

        // Applies the level again unless the field is an undefeated single-player PvE field.
        if (!clickableBuilding.IsPveSingleplayerField || clickableBuilding.IsPveDefeated)
        {
            clickableBuilding.SetLevel(resourceField.Level);
        }

        // The ground sprite stays visible under PACKAGE fields only.
        Renderer.enabled = (resourceField.ResourceClass == ResourceClass.PACKAGE);
    }

    private void CreateBuilding(MapEventAddCity.AddCityData city)
    {
        // Spawned as a child of the tile, at the tile position plus BuildingOffset.
        AttachedBuilding = PoolBoss.Spawn(BuildingPrefab, this.transform.position + BuildingOffset, Quaternion.identity, transform);

        var clickableBuilding = AttachedBuilding.GetComponent<ClickableWorldBuilding>();
        clickableBuilding.AllianceId = city.AllianceId;
        clickableBuilding.PlayerId = city.PlayerId;
        clickableBuilding.PlayerWanted = city.Wanted;
        clickableBuilding.Level = city.Level;
        clickableBuilding.PlayerCity = true;
        clickableBuilding.OwnerName = city.Name;
        clickableBuilding.CoordX = city.X;
        clickableBuilding.CoordY = city.Y;
        clickableBuilding.Tile = this;
        clickableBuilding.SetLevel(city.Level);
        // Unlike resource fields, which take this tile's world, a city takes its world id from the
        // city data.
        clickableBuilding.FromWorldId = city.WorldId;

        // The material changer is optional; when it is present, intruder cities get the intruder
        // material and all others the default.
        var appeance = clickableBuilding.Renderer.GetComponent<FFMaterialChanger>();
        if (appeance)
        {
            if (clickableBuilding.IsIntruder())
            {
                appeance.SetIntruderMaterial();
            }
            else
            {
                appeance.SetDefaultMaterial();
            }

        }


        // no visuals on city tiles
        Renderer.enabled = false;
    }

    /// <summary>
    /// Undoes Initialize: despawns the building and drops the lookup entry, so GetActiveTile no
    /// longer returns this pooled object. It also unregisters any world border.
    /// </summary>
    public void OnDespawned()
    {
        RemoveAllBuildings();
        ActiveTiles.Remove(CoordX + "_" + CoordY);

        if (WorldBorderKey != null)
        {
            UIOverlay.Instance.UnregisterWorldBorder(this, WorldBorderKey);
            WorldBorderKey = null;
        }
    }

    /// <summary>
    /// Does nothing when no building is attached. Logs a warning when the attached object lacks
    /// ClickableWorldBuilding.
    /// </summary>
    public void UpdateResourceCapacity(int newCount)
    {
        if (AttachedBuilding != null)
        {
            var building = AttachedBuilding.GetComponent<ClickableWorldBuilding>();
            if (building != null)
            {
                building.ResourcesLeft = newCount;
            }
            else
            {
                DisableLogging.Logger.LogWarning("no ClickableWorldBuilding for " + this.CoordX + "," + this.CoordY);
            }
        }
    }

    /// <summary>
    /// A maxUnits of -1 keeps the current maximum. When the unit count reaches zero or below, the
    /// label and visuals are rebuilt.
    /// </summary>
    public void UpdateUnitsCount(int newCount, int maxUnits)
    {
        if (AttachedBuilding != null)
        {
            var building = AttachedBuilding.GetComponent<ClickableWorldBuilding>();
            if (building != null)
            {
                Debug.LogFormat("{0}x{1} Units {2} => {3}", this.CoordX, this.CoordY, building.Units, newCount);

                building.Units = newCount;
                if (maxUnits != -1)
                {
                    building.UnitsMax = maxUnits;
                }

                if (newCount <= 0)
                {
                    building.InitializeLabel();
                    building.ConfigureVisuals();
                }
            }
        }
    }

    /// <summary>
    /// Silently ignored when there is no attached building or it lacks ClickableWorldBuilding.
    /// </summary>
    public void SetLevel(int level)
    {
        if (AttachedBuilding != null)
        {
            var building = AttachedBuilding.GetComponent<ClickableWorldBuilding>();
            if (building != null)
            {
                building.SetLevel(level);
            }
        }
    }

    /// <summary>
    /// A tile with a building passes the click on to that building unchanged.
    /// </summary>
    public void OnMouseUp()
    {
        if (AttachedBuilding != null)
        {
            AttachedBuilding.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // Skips the click when the camera blocks selection, a distance event has fired, the
            // pointer is over a UI object other than the fall-through, or a UI event trigger is
            // active.
            if (CameraMovementController.PreventSelection || CameraMovementController.DistanceEventTriggered
                || UICamera.hoveredObject != UICamera.fallThrough || UIEventTrigger.current != null)
            {
                return;
            }

            // Out-of-bounds and blocked tiles can't be selected.
            if (!IsInBounds() || TileData.Blocked) return;

            // Sets the shared flag checked above, so later mouse-ups are skipped while it stays
            // set.
            CameraMovementController.PreventSelection = true;

			GetComponent<Animation>().Play("ClickBuilding");

			UIWorldMapHandler.Select(this);
        }
    }

    /// <summary>
    /// Changes effects only on state transitions: particles start only when they aren't already
    /// playing, and stop only when they are. Does nothing before the tile has data.
    /// </summary>
    public void Tick()
    {
        if (TileData != null)
        {
            if (TileData.IsBurning)
            {
                if (!ParticlesBurning.isPlaying)
                {
                    ParticlesBurning.gameObject.SetActive(true);
                    ParticlesBurning.Play();
                }
            }
            else
            {
                if (ParticlesBurning.isPlaying)
                {
                    ParticlesBurning.Stop();
                    ParticlesBurning.gameObject.SetActive(false);
                }
            }

            if (TileData.IsShielded)
            {
                // The shield colour is chosen only when the shield turns on, so a change of
                // Holiday while the shield is already shown keeps the old colour.
                if (!ShieldObject.activeSelf)
                {
                    if (TileData.Holiday)
                    {
                        Debug.Log("shield aloha");
                        // Holiday shields get this fixed tint instead of white.
                        ShieldObject.GetComponent<SpriteRenderer>().color = new Color(0.30980393f, 0.57254905f, 1, 1);
                    }
                    else
                    {
                        ShieldObject.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    ShieldObject.SetActive(true);
                }
            }
            else if (ShieldObject.activeSelf)
            {
                ShieldObject.SetActive(false);
            }
        }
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
    /// An empty tile reports zero power, owner, level and alliance. Its type is Neutral and its
    /// resource type is TYPE_ALL.
    /// </summary>
    public int GetPowerOrResources()
    {
        return 0;
    }

    public string GetName()
    {
		return GarnetecLocalization.GetFormattedValue("ui.selected_Neutral");
    }

    public long GetOwnerId()
    {
        return 0;
    }

    public TileType GetTileType()
    {
        return TileType.Neutral;
    }

    public ResourceType GetResourceType()
    {
        return ResourceType.TYPE_ALL;
    }

    public bool IsTroop()
    {
        return false;
    }

    public bool IsShielded()
    {
        // Reads the stored tile data, which is null before the first Initialize.
        return this.TileData.IsShielded;
    }

    public Sprite GetSprite()
    {
        return Renderer.sprite;
    }

    public int GetLevel()
    {
        return 0;
    }

    public int GetWorldId()
    {
        return Cell.WorldId;
    }

    public long GetAllianceId()
    {
        return 0;
    }

    public bool IsIntruder()
    {
        return false;
    }

    public bool IsFriendAlliance()
    {
        return false;
    }

    public bool IsFoeAlliance()
    {
        return false;
    }
}
