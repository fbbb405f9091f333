/*
 * Holds the single world-map selection as static state: the chosen info provider, its coordinates,
 * and a typed reference to the building, tile or troop it is. Tile clicks select, camera moves
 * away deselect, and troop state changes update a selected troop. Every change raises
 * OnSelectionChanged with the new and old values.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWorldMapHandler : MonoBehaviour {
	public delegate void SelectionChangedHandler(ITileInfoProvider newSelection, ITileInfoProvider oldSelection);

	/// <summary>
	/// Null until something subscribes, hence the checks before invoking.
	/// </summary>
	private static SelectionChangedHandler _OnSelectionChanged;
	public static event SelectionChangedHandler OnSelectionChanged {
		add { _OnSelectionChanged += value; }
		remove { _OnSelectionChanged -= value; }
	}
	
	public static bool IsSelected {
		get { return CurrentInfo != null; }
	}

	public static ITileInfoProvider CurrentInfo { get; private set; }
	public static ClickableWorldBuilding SelectedBuilding { get; private set; }
	public static ClickableTile SelectedTile { get; private set; }
	public static MapTroop SelectedTroop { get; private set; }
	public static int CurrentX { get; private set; }
	public static int CurrentY { get; private set; }

	private void Start() {
		ClickableTile.OnClicked += Select;
		CameraMovementController.OnCameraMovedAway += Deselect;
		
		WorldMapTroops.OnMapTroopStateChanged += WorldMapTroops_OnMapTroopStateChanged;
	}

	private void OnDestroy() {
		ClickableTile.OnClicked -= Select;
		CameraMovementController.OnCameraMovedAway -= Deselect;
		
		WorldMapTroops.OnMapTroopStateChanged -= WorldMapTroops_OnMapTroopStateChanged;
	}

	/// <summary>
	/// Acts only on the selected troop: RETURNED clears the selection, and a troop that
	/// StoppedOnTile passes the selection to the building or tile at its target.
	/// </summary>
	private void WorldMapTroops_OnMapTroopStateChanged( MapTroop mapTroop, CALTAVIA.Network.Messages.ActionType oldState ) {
		if ( SelectedTroop == mapTroop ) {
			if ( SelectedTroop.State == CALTAVIA.Network.Messages.ActionType.RETURNED ) {
				Deselect();
			} else if ( SelectedTroop.StoppedOnTile() ) {
				Select( mapTroop.TargetX, mapTroop.TargetY );
			}
		}
	}

	/// <summary>
	/// Selecting the current provider again does nothing, so neither the event nor the clickField
	/// call repeats. info must be non-null because GetX is called on it. A troop's coordinates are
	/// its target, not GetX/GetY.
	/// </summary>
	public static void Select(ITileInfoProvider info) {
		if (CurrentInfo != info) {
			ITileInfoProvider oldInfo = CurrentInfo;
			CurrentInfo = info;
			CurrentX = info.GetX();
			CurrentY = info.GetY();
			// Only the reference matching the provider's type stays set; an unknown type leaves
			// all three null but still becomes CurrentInfo.
			if (typeof(ClickableWorldBuilding).IsInstanceOfType(info)) {
				SelectedTile = null;
				SelectedBuilding = (ClickableWorldBuilding)info;
				SelectedTroop = null;
			} else if (typeof(ClickableTile).IsInstanceOfType(info)) {
				SelectedTile = (ClickableTile)info;
				SelectedBuilding = null;
				SelectedTroop = null;
			} else if ( typeof(MapTroop).IsInstanceOfType(info) ) {
				SelectedTile = null;
				SelectedBuilding = null;
				SelectedTroop = (MapTroop)info;
				CurrentX = SelectedTroop.TargetX;
				CurrentY = SelectedTroop.TargetY;
			} else {
				Debug.LogWarning("Unsupported ITileInfoProvider " + info.GetType());
				SelectedTile = null;
				SelectedBuilding = null;
				SelectedTroop = null;
			}

			if (_OnSelectionChanged != null) {
				_OnSelectionChanged(CurrentInfo, oldInfo);
			}

			GameApi.Instance.ClientEvent( "clickField", new KeyValuePair<string, string>( "x", CurrentX.ToString() ), new KeyValuePair<string, string>( "y", CurrentY.ToString() ) );
		}
	}

	public static void Deselect() {
		if (CurrentInfo != null) {
			DisableLogging.Logger.Log("UIWorldMapHandler.Deselect " + CurrentInfo.GetType() + "@" + CurrentInfo.GetX() + "," + CurrentInfo.GetY());
			ITileInfoProvider oldInfo = CurrentInfo;
			CurrentInfo = null;
			// -1 marks no selection; unlike Select, no clickField event is sent.
			CurrentX = -1;
			CurrentY = -1;
			SelectedBuilding = null;
			SelectedTile = null;
			SelectedTroop = null;

			if (_OnSelectionChanged != null) {
				_OnSelectionChanged(null, oldInfo);
			}
		}
	}

	/// <summary>
	/// Checks enabled buildings before enabled tiles and selects the first match at (x, y). Returns
	/// false and leaves the selection unchanged when nothing matches.
	/// </summary>
	public static bool Select(int x, int y) {
		foreach (ClickableWorldBuilding clickableBuilding in UnityEngine.Object.FindObjectsOfType<ClickableWorldBuilding>()) {
			if (clickableBuilding.enabled && clickableBuilding.GetX() == x && clickableBuilding.GetY() == y) {
				Select(clickableBuilding);
				return true;
			}
		}
		foreach (ClickableTile clickableTile in UnityEngine.Object.FindObjectsOfType<ClickableTile>()) {
			if (clickableTile.enabled && clickableTile.GetX() == x && clickableTile.GetY() == y) {
				Select(clickableTile);
				return true;
			}
		}
		return false;
	}
}
