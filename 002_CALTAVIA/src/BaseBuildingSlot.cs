using System;
using UnityEngine;

using CALTAVIA.Network.Objects;

/// <summary>
/// A building slot of the base map. It follows the player's building on this slot, shows it with
/// the prefab named after the building type, and is selected itself while it is empty.
/// </summary>
public class BaseBuildingSlot : ClickableBaseBuilding
{
	public int Id;
	public BuildingCategory Category;
	public GameObject[] BuildingPrefabs;

	public BuildingInstance CurrentBuildingInstance { get; private set; }
	public ClickableBaseBuilding BuildingObject { get; private set; }

	void Awake()
	{
		Slot = this;
	}

	void Start()
	{
		GameApi.Instance.OnBuildingCreated += HandleBuildingChanged;
		GameApi.Instance.OnBuildingUpdated += HandleBuildingChanged;
		GameApi.Instance.OnBuildingRemoved += HandleBuildingChanged;
		UpdateBuilding();
	}

	void OnDestroy()
	{
		GameApi.Instance.OnBuildingCreated -= HandleBuildingChanged;
		GameApi.Instance.OnBuildingUpdated -= HandleBuildingChanged;
		GameApi.Instance.OnBuildingRemoved -= HandleBuildingChanged;
		if(SelectedBuilding == this)
		{
			Deselect();
			SelectedBuilding = null;
		}
	}

	void HandleBuildingChanged(PlayerBuilding building)
	{
		UpdateBuilding();
	}

	/// <summary>
	/// Reads the building on this slot again. A building of another type replaces the shown one;
	/// a removed building takes its object with it.
	/// </summary>
	void UpdateBuilding()
	{
		CurrentBuildingInstance = GameApi.Instance.GetBuildingAtSlotId(Id);
		string type = CurrentBuildingInstance != null ? CurrentBuildingInstance.Type : null;

		if(BuildingObject != null && BuildingObject.name != type)
		{
			// Out of play at once: Destroy takes the object only at the end of the frame.
			BuildingObject.gameObject.SetActive(false);
			Destroy(BuildingObject.gameObject);
			BuildingObject = null;
		}

		if(BuildingObject == null && type != null)
		{
			GameObject prefab = Array.Find(BuildingPrefabs, p => p != null && p.name == type);
			if(prefab == null)
			{
				DisableLogging.Logger.LogWarning("No building prefab for " + type + " on slot " + Id);
				return;
			}
			GameObject go = Instantiate(prefab) as GameObject;
			go.name = type;
			go.transform.SetParent(transform, false);
			BuildingObject = go.GetComponent<ClickableBaseBuilding>();
		}
	}

	public override void OnMouseUp()
	{
		// An occupied slot leaves the click to its building.
		if(CurrentBuildingInstance != null || CameraMovementController.DistanceEventTriggered || UICamera.hoveredObject != UICamera.fallThrough || UIEventTrigger.current != null)
		{
			return;
		}
		SelectSlot();
	}

	/// <summary>
	/// Selects the empty slot and offers the buildings of its category.
	/// </summary>
	public void SelectSlot()
	{
		if(SelectedBuilding != null)
		{
			SelectedBuilding.Deselect();
		}
		SelectedBuilding = this;
		UIViewManager.Instance.ShowBuildingListView(GameMetaData.FindAllBuildings(Category));
	}
}
