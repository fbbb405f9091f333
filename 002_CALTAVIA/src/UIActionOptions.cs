/*
 * Builds and animates the ring of action buttons that follows the map tile, world building,
 * marching troop or base building the player selects, and hides it when the selection clears. Map
 * selection changes, troop state changes, story progress and endgame goal updates all lead to one
 * of the On...Selected methods. Each of these fades the panel in, clears the grid, adds one button
 * per option using a prefab from OptionMapping, and staggers the button tweens. FadeIn and FadeOut
 * drive Tween and raise OnVisibilityChange, and once the reverse tween finishes while hidden, the
 * grid is emptied. Update watches the map cache so the selection is applied again when the
 * selected tile's data object changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using DisableLogging;

/// <summary>
/// This class handles the UI behaviour for action will be shown when tapping buildings or vegetation in the world. For example you get options to gather any
/// resources or get info about the currently selected building / tile.
/// </summary>
public class UIActionOptions : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it is null until this component has started.
	/// </summary>
	public static UIActionOptions Instance;

	public UIGrid Grid;
	public UITweenGroup Tween;
    public ActionOptionButtons[] OptionMapping;
	/// <summary>
	/// Running index used while staggering button tweens; ClearGrid resets it to 0 so each rebuild
	/// numbers its buttons from 1.
	/// </summary>
	public int CurrentCount;
    public GameObject DisabledSpriteTemplate;

	/// <summary>
	/// Number of buttons AddButton actually created since the last reset; options without a prefab
	/// are not counted.
	/// </summary>
	private int ButtonCount;
    /// <summary>
    /// The world object whose options are shown; Update polls the map cache for it unless it is a
    /// troop, and FadeOut clears it.
    /// </summary>
    private ITileInfoProvider CurrentSelectedWorldObject;
    /// <summary>
    /// Last tile fetched from WorldMap.MapCache for the current selection, compared by reference in
    /// Update.
    /// </summary>
    private WorldMapTile CachedTile;

	public delegate void VisibiltyChangeHandler(bool visible);
	public static event VisibiltyChangeHandler OnVisibilityChange;

	public bool Visible { get; private set; }
	public UIFollowTarget UIFollow { get; private set; }

    public List<ActionOption> CurrentOptions { get; private set; }

    /// <summary>
    /// Every option needs the selection to be in the player's current city world except
    /// bookmarking, speeding up or recalling a march, teleporting and player info.
    /// </summary>
    public static bool IsSameWorldRequired(ActionOption opt)
    {
        if (opt == ActionOption.Bookmark || opt == ActionOption.SpeedUpMarch || opt == ActionOption.RecallMarch || opt == ActionOption.TeleportTo || opt == ActionOption.PlayerInfo)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only the two send-resources options require the selection to be in the player's home world
    /// (GameApi WorldId).
    /// </summary>
    public static bool IsHomeWorldRequired(ActionOption opt)
    {
        if (opt == ActionOption.SendResources || opt == ActionOption.SendResourcesDirect)
        {
            return true;
        }
        return false;
    }

	void Start()
    {
		Instance = this;
		CurrentCount = 0;
		UIFollow = GetComponent<UIFollowTarget>();
        CurrentOptions = new List<ActionOption> {};

		// Every handler added here is removed again in OnDestroy.
		ClickableBaseBuilding.OnClicked += OnBaseBuildingSelected;
		UIWorldMapHandler.OnSelectionChanged += UIWorldMapHandler_OnSelectionChanged;

        UISwitchMapView.OnViewSwitched += OnViewSwitched;

		Tween.OnTweensFinished += HandleOnTweensFinished;

		WorldMapTroops.OnMapTroopStateChanged += OnMapTroopStateChanged;

        WorldMap.OnSelectedTileChanged += WorldMap_OnSelectedTileChanged;

        GameApi.Instance.OnStoryProgress += GameApi_Instance_OnStoryProgress;
        GameApi.Instance.OnEndgameGoalUpdated += OnEndgameGoalUpdated;

        if (!DeviceScreen.IsFullSized)
        {
            // On screens that are not full sized, the whole panel is scaled up by 20%.
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
    }

    private void GameApi_Instance_OnStoryProgress(string id)
    {
        // The id is expected as "x,y"; for "12,7" coords becomes [12, 7]. A part that is not an
        // integer makes int.Parse throw, and fewer than two parts throws on the index.
        int[] coords = Array.ConvertAll(id.Split(','), int.Parse);
        if(UIWorldMapHandler.CurrentX == coords[0] && UIWorldMapHandler.CurrentY == coords[1])
        {
            // Rebuilds the options only when the story update concerns the currently selected
            // coordinates.
            WorldMap_OnSelectedTileChanged(UIWorldMapHandler.CurrentInfo);
        }
    }

    private void WorldMap_OnSelectedTileChanged(ITileInfoProvider tile)
    {
        // No previous selection is passed; the handler does not read it.
        UIWorldMapHandler_OnSelectionChanged(tile, null);
    }

	private void UIWorldMapHandler_OnSelectionChanged(ITileInfoProvider newSelection, ITileInfoProvider oldSelection)
	{
		if(newSelection == null)
		{
			Hide();
		}
		else
		{
            // Exact runtime type comparison: a subclass of these types matches no branch, and any
            // other selection leaves the panel unchanged.
            Type selectionType = newSelection.GetType();
			
			if(selectionType.Equals(typeof(ClickableWorldBuilding)))
			{
				OnWorldBuildingSelected((ClickableWorldBuilding)newSelection);	
			}
			else if(selectionType.Equals(typeof(ClickableTile))) 
			{
                OnWorldTileSelected((ClickableTile)newSelection);
			}
			else if(selectionType.Equals(typeof(MapTroop)))
			{
				OnTroopSelected((MapTroop) newSelection);
			}
		}
    }

    private void OnEndgameGoalUpdated(CALTAVIA.Network.Objects.EndgameGoal newValue, CALTAVIA.Network.Objects.EndgameGoal oldValue)
    {
        // Re-runs building selection only when a world building is selected at the goal's
        // coordinates.
        if(UIWorldMapHandler.SelectedBuilding != null && UIWorldMapHandler.CurrentX == newValue.X && UIWorldMapHandler.CurrentY == newValue.Y)
        {
            OnWorldBuildingSelected(UIWorldMapHandler.SelectedBuilding);
        }
    }

	void Update()
	{
        // Polling is paused while the camera prevents selection and never runs for troops.
        if (!CameraMovementController.PreventSelection && CurrentSelectedWorldObject != null && !(CurrentSelectedWorldObject is MapTroop))
        {

            WorldMapTile tile = WorldMap.MapCache.Get(CurrentSelectedWorldObject.GetX(), CurrentSelectedWorldObject.GetY());
            // Reference comparison: a change from null to a loaded tile, or to a replaced tile
            // object, selects the same coordinates again; a change to null only updates
            // CachedTile.
            if(tile != CachedTile) 
            {
                CachedTile = tile;
                if(CachedTile != null) {
                    UIWorldMapHandler.Select(CurrentSelectedWorldObject.GetX(), CurrentSelectedWorldObject.GetY());
                }
            }
        }
    }

	private void OnMapTroopStateChanged(MapTroop mapTroop, ActionType oldState)
	{
		// Rebuilds when the changed troop is itself selected, or when it starts or ends at the
		// selected tile.
		if(UIWorldMapHandler.SelectedTroop == mapTroop)
		{
			UIWorldMapHandler_OnSelectionChanged(UIWorldMapHandler.CurrentInfo, null);
		}
		else if(UIWorldMapHandler.IsSelected && mapTroop.IsStartOrDestination(UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY))
		{
			UIWorldMapHandler_OnSelectionChanged(UIWorldMapHandler.CurrentInfo, null);
		}
	}

	private bool ActionOptionsChanged(List<ActionOption> newOptions) 
	{
        // Compares the lists as sets, ignoring order: [A, B] against [B, A] returns false, while
        // differing counts return true at once.
        if(newOptions.Count != CurrentOptions.Count)
        {
            return true;
        }

        foreach(ActionOption opt in newOptions)
        {       
            if(!CurrentOptions.Contains(opt)) 
            {
                return true;
            }        
        }

        return false;
	}

	private void OnTroopSelected(MapTroop troop)
	{
        // Already visible: the tween is not replayed, but listeners still get
        // OnVisibilityChange(true) for the new selection.
        if(!Visible)
        {
            FadeIn();
        }
        else if(OnVisibilityChange != null)
        {
            OnVisibilityChange(Visible);
        }

        CurrentSelectedWorldObject = troop;
        ClearGrid();
        ButtonCount = 0;

        List<ActionOption> Options = new List<ActionOption>();

        // Only the player's own troops get options: speed up unless stationed, recall only while
        // dispatched. Other troops end with an empty list, so the panel hides below.
        if (troop.OwnerId == GameApi.Instance.PlayerId)
        {
            if (troop.State != ActionType.STATIONED)
            {
                Options.Add(ActionOption.SpeedUpMarch);
            }

            if (troop.State == ActionType.DISPATCHED)
            {
                Options.Add(ActionOption.RecallMarch);
            }
        }
        else
        {
            Options = new List<ActionOption>();
        }

        bool isCurrentWorld = GameApi.Instance.CityWorldId == troop.GetWorldId();

        foreach (var item in Options)
        {
            // A button is marked with reason key "same_world_required" when the troop is outside
            // the player's city world, is not the player's, and the option needs the same world.
            AddButton(Grid.gameObject, GetPrefabForOption(item), (!isCurrentWorld && !troop.IsMine && IsSameWorldRequired(item)) ? "same_world_required" : null);
        }

        CurrentOptions = Options;

        Grid.Reposition();

        // ClearGrid reset CurrentCount, so the delay is 0 s for the first button, 0.04 s for the
        // second and 0.08 s for the third; the first and last buttons are also raised 15 units.
        Grid.GetChildList().ForEach(t => {
            CurrentCount++;
            float singleDelayTime = (CurrentCount * 0.04f) - 0.04f;

            t.GetComponent<UITweener>().ResetToBeginning();
            t.GetComponent<UITweener>().delay = singleDelayTime;

            t.GetComponent<UIActionButtons>().StartTween(singleDelayTime);

            if(CurrentCount == 1 || CurrentCount == ButtonCount) 
            {
                t.localPosition += new Vector3(0f, 15f, 0f);
            }

        });

        // With no buttons, the panel fades out again instead of following the troop.
        if(ButtonCount > 0) 
        {
            UIFollow.target = troop.transform;
            UIFollow.enabled = true;
        }
        else 
        {
            Hide();
        }
	}

	private void HandleOnTweensFinished()
	{
		// Tweens also finish after fading in; the follow target is dropped and the grid emptied
		// only after the reverse play of a fade-out.
		if(!Visible)
		{
            UIFollow.target = null;
            ClearGrid();
		}
	}

	public void Hide()
	{
		FadeOut();
	}

    private void OnViewSwitched(bool worldMap, Camera activeCamera)
    {
        if(Grid != null)
        {
            // Reactivates the grid and removes the old buttons so the next selection starts from
            // an empty, repositioned grid.
            Grid.gameObject.SetActive(true);
            ClearGrid();
            Grid.repositionNow = true;
        }
        
        // The follow target must be projected with the camera the new view uses.
        UIFollow.gameCamera = activeCamera;

        // Leaving the world map with something selected deselects it; every other case fades the
        // panel out directly.
        if(!worldMap && UIWorldMapHandler.CurrentInfo != null) 
        {
            UIWorldMapHandler.Deselect();
        }
        else 
        {
            FadeOut();
        }  

    }

	private void FadeOut()
	{
        // Clearing the selected object stops Update from polling the map cache for it.
        if(CurrentSelectedWorldObject != null) 
        {
            CurrentSelectedWorldObject = null;
        }

        if(Tween != null) 
        {
            Tween.PlayReverse();
        }

		Visible = false;
		
		if(OnVisibilityChange != null)
		{
			OnVisibilityChange(Visible);
		}
	}
	
	private void FadeIn()
	{
        Tween.Play();
		Visible = true;

		if(OnVisibilityChange != null)
		{
			OnVisibilityChange(Visible);
		}
	}

    private GameObject GetPrefabForOption(ActionOption option)
	{
        // Equipment and Workshop return no prefab while the EQUIPMENT feature is off, and
        // AddButton creates nothing for a null prefab.
        if(option == ActionOption.Equipment || option == ActionOption.Workshop)
        {
            if (!FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.EQUIPMENT))
            {
                return null;
            }
        }

        // The first OptionMapping entry for the option wins.
        foreach (ActionOptionButtons item in OptionMapping)
        {
            if (item.Option == option)
                return item.Prefab;
        }
        Debug.LogWarningFormat("GetPrefabForOption: no prefab for option {0}", option);
        return null;
	}

	private GameObject AddButton(GameObject parent, GameObject prefab, string disabledReason = null) 
	{
		if(prefab != null) 
		{
            // Counted per created button, so ButtonCount equals the number of non-null prefabs
            // passed since the reset.
            ++ButtonCount;
			GameObject button = NGUITools.AddChild(parent, prefab);
            UIActionButtons actionButton = button.GetComponent<UIActionButtons>();

            if (actionButton != null && !string.IsNullOrEmpty(disabledReason))
            {
                // A disabled button gets a copy of DisabledSpriteTemplate as a child overlay and
                // stores the reason key on its UIActionButtons.
                GameObject fakedisbled = NGUITools.AddChild(actionButton.gameObject, DisabledSpriteTemplate);
                fakedisbled.SetActive(true);
                actionButton.DisabledReason = disabledReason;
            }
		}

		return null;
	}

	private void OnWorldBuildingSelected(ClickableWorldBuilding building)
	{
        if (!Visible)
        {
            FadeIn();
        }
        else if (OnVisibilityChange != null)
        {
            OnVisibilityChange(Visible);
        }

        // Storing the current cache entry means Update only selects the building again when that
        // entry later changes.
        CachedTile = WorldMap.MapCache.Get(building.GetX(), building.GetY());
        ClearGrid();
		ButtonCount = 0;
		CurrentSelectedWorldObject = building;

        bool isCurrentWorld = GameApi.Instance.CityWorldId == building.GetWorldId();
        bool isHomeWorld = GameApi.Instance.WorldId == building.GetWorldId();

        foreach (ActionOption item in building.OptionList)
        {
            // same_world_required is checked first, so an option needing both shows only that
            // reason; home_world_required applies when the building is not in GameApi WorldId.
            AddButton(Grid.gameObject, GetPrefabForOption(item), (!isCurrentWorld && IsSameWorldRequired(item)) ? "same_world_required" : (!isHomeWorld && IsHomeWorldRequired(item)) ? "home_world_required" : null);
		}

        // CurrentOptions refers to the building's own list, not a copy.
        CurrentOptions = building.OptionList;
		
		Grid.Reposition();
		Grid.GetChildList().ForEach(t =>
		{
            CurrentCount++;
            float singleDelayTime = (CurrentCount * 0.04f) - 0.04f;
            t.GetComponent<UITweener>().ResetToBeginning();
			t.GetComponent<UITweener>().delay = singleDelayTime;
            
            t.GetComponent<UIActionButtons>().StartTween(singleDelayTime);

            if(CurrentCount == 1 || CurrentCount == ButtonCount) 
            { 
                t.localPosition += new Vector3(0f, 15f, 0f);
            }
		});	

        if(ButtonCount > 0) 
        {
            UIFollow.target = building.transform;
            UIFollow.enabled = true;
        }
        else 
        {
            Hide();
        }
	}

    private void OnWorldTileSelected(ClickableTile tile)
	{
        if (!Visible)
        {
            FadeIn();
        }
        else if (OnVisibilityChange != null)
        {
            OnVisibilityChange(Visible);
        }
        CurrentSelectedWorldObject = tile;
        DisableLogging.Logger.Log("CurrentSelectedWorldObject set... " + CurrentSelectedWorldObject.GetX());

        CachedTile = WorldMap.MapCache.Get(tile.GetX(), tile.GetY());
        
        ClearGrid();
        ButtonCount = 0;

        bool isCurrentWorld = GameApi.Instance.CityWorldId == tile.GetWorldId();

        foreach(ActionOption item in tile.OptionList) 
        {
            // Tiles only use the same-world check.
            AddButton(Grid.gameObject, GetPrefabForOption(item), (!isCurrentWorld && IsSameWorldRequired(item)) ? "same_world_required" : null);
        }

        CurrentOptions = tile.OptionList;

        Grid.Reposition();

        Grid.GetChildList().ForEach(t =>
        {
            CurrentCount++;
            float singleDelayTime = (CurrentCount * 0.04f) - 0.04f;

            t.GetComponent<UITweener>().ResetToBeginning();
            t.GetComponent<UITweener>().delay = singleDelayTime;

            t.GetComponent<UIActionButtons>().StartTween(singleDelayTime);

            if(CurrentCount == 1 || CurrentCount == ButtonCount) 
            {
                t.localPosition += new Vector3(0f, 15f, 0f);
            }
        });	
	
        if(ButtonCount > 0) 
        {
            UIFollow.target = tile.transform;
            UIFollow.enabled = true;
        }
        else 
        {
            Hide();
        }
	}	

	/// <summary>
	/// Base building taps never set CurrentSelectedWorldObject, so Update does not poll for them,
	/// and the panel follows the building even when no button was created.
	/// </summary>
	private void OnBaseBuildingSelected(ClickableBaseBuilding building)
	{
        if (!Visible)
        {
            FadeIn();
        }
        else if (OnVisibilityChange != null)
        {
            OnVisibilityChange(Visible);
        }

        ClearGrid();
		ButtonCount = 0;
		
		foreach(ActionOption item in building.GetCurrentOptionList) 
		{
			AddButton(Grid.gameObject, GetPrefabForOption(item));	
		}

        CurrentOptions = building.GetCurrentOptionList;
		
		Grid.Reposition();
		Grid.GetChildList().ForEach(t =>
		{
            CurrentCount++;
            float singleDelayTime = (CurrentCount * 0.04f) - 0.04f;
			t.GetComponent<UITweener>().ResetToBeginning();
            t.GetComponent<UITweener>().delay = singleDelayTime;

            t.GetComponent<UIActionButtons>().StartTween(singleDelayTime);

            if (CurrentCount == 1 || CurrentCount == ButtonCount)
            {
                t.localPosition += new Vector3(0f, 15f, 0f);
            }
		});	

		UIFollow.target = building.transform;
		UIFollow.enabled = true;

        // Viewport coordinates run from 0 to 1. A building near an edge soft-pushes the camera
        // toward that side: for example, x = 0.1 gives SoftPush(-0.5, 0). Near a corner, both a
        // horizontal and a vertical push can fire.
        Vector3 screenPosition = Camera.main.WorldToViewportPoint(building.transform.position);

        DisableLogging.Logger.Log("Clicked Building at ScreenPosition: " + screenPosition);

        if (screenPosition.x < 0.17)
        {
            Camera.main.GetComponent<CameraMovementController>().SoftPush(new Vector3(-0.5f, 0f));
        }

        if (screenPosition.x > 0.83)
        {
            Camera.main.GetComponent<CameraMovementController>().SoftPush(new Vector3(0.5f, 0f));
        }

        if (screenPosition.y < 0.33)
        {
            Camera.main.GetComponent<CameraMovementController>().SoftPush(new Vector3(0f, -0.5f));
        }

        if (screenPosition.y > 0.85)
        {
            Camera.main.GetComponent<CameraMovementController>().SoftPush(new Vector3(0f, 0.5f));
        }
	}

    private void ClearGrid()
	{
		// Reset here so the stagger in the selection methods restarts at the first button.
		CurrentCount = 0;
		Grid.GetChildList().ForEach(item =>
        {
            item.gameObject.SetActive(false); // we have to disable this, because Destroy does take a frame to process. 
            Destroy(item.gameObject);
        });
	}

	private void OnDestroy()
	{
		// Removes every handler added in Start.
		ClickableBaseBuilding.OnClicked -= OnBaseBuildingSelected;
        UISwitchMapView.OnViewSwitched -= OnViewSwitched;
		Tween.OnTweensFinished -= HandleOnTweensFinished;
        UIWorldMapHandler.OnSelectionChanged -= UIWorldMapHandler_OnSelectionChanged;
		WorldMapTroops.OnMapTroopStateChanged -= OnMapTroopStateChanged;
        GameApi.Instance.OnEndgameGoalUpdated -= OnEndgameGoalUpdated;
        WorldMap.OnSelectedTileChanged -= WorldMap_OnSelectedTileChanged;
        GameApi.Instance.OnStoryProgress -= GameApi_Instance_OnStoryProgress;
	}

	public void HighlightCurrentMenu(ActionOption option)
	{
        GameObject prefabGo = GetPrefabForOption(option);

		Debug.Log("Adding highlight to action option. Childs: "  + Grid.GetChildList().Count);
		Grid.GetChildList().ForEach(t => {
			// Children are matched against the option's prefab name by prefix, ignoring case, so
			// instance names that extend the prefab name still match.
			if(t.gameObject.name.StartsWith(prefabGo.name, StringComparison.InvariantCultureIgnoreCase))
			{
				Debug.Log("Found child! Changing sprite.");
				t.gameObject.GetComponent<UISprite>().spriteName = "ui_action_button_highlight";
			}
				
		});
	}
}
