using UnityEngine;

using System.Collections.Generic;
using CALTAVIA.Network.Objects;

/// <summary>
/// UI dialog manager utils. Provides methods to help creating often needed dialogs.
/// </summary>
public class UIDialogManagerUtils {
	/// <summary>
	/// Creates a building sub dialog "e.g. select building in list for upgrade". If to specify additional triggers, such as task triggers. 
	/// </summary>
	/// <returns>The list sub dialog.</returns>
	/// <param name="buildingType">Building type.</param>
	public static UIDialogManager.UISubDialogDefinition BuildingListSubDialog(string buildingType, params UIDialogManager.UIDialogTrigger[] triggers) {
		// The view-visibility trigger always comes first, followed by the caller's triggers in
		// their given order.
		UIDialogManager.UIDialogTrigger[] newTriggers = new UIDialogManager.UIDialogTrigger[triggers.Length + 1];
		// The trigger matches only while the BuildingList view holds an entry for this building
		// type.
		newTriggers[0] = new UIDialogManager.UIDialogUIViewVisibilityTrigger() { ViewName = "BuildingList" , SubCondition = (UIView view) => {
			foreach (UIBuildingListEntry entry in view.GetComponentsInChildren<UIBuildingListEntry>()) {
				if (entry.BuildingType == buildingType) {
					return true;
				}
			}

			return false;
		}
		};
		
		for (int i = 0; i < triggers.Length; i++) {
			newTriggers[i + 1] = triggers[i];
		}
		
		return new UIDialogManager.UISubDialogDefinition() { Triggers = newTriggers,
			OnEnable = (UIDialogManager.UISubDialogDefinition instance) => {
			    UIView view = UIView.ActiveViewForName("BuildingList");
     
			    foreach (UIBuildingListEntry entry in view.GetComponentsInChildren<UIBuildingListEntry>()) {
				if (entry.BuildingType == buildingType) {
				    // The pointer goes to the first matching entry's button, offset by the
				    // configured "BuildingList.Button" offset, at -90 degrees.
				    UIOverlay.Instance.ShowPointer(entry.GetComponentInChildren<UIButton>().gameObject, ClientPlatform.RuntimeConfig.UIDialogManager.GetOffset("BuildingList.Button"), -90f, null);
				    break;
				}
			    }
			},
			OnDisable = (UIDialogManager.UISubDialogDefinition instance) => {
			    UIOverlay.Instance.HidePointer();
			},
		};
	}

	/// <summary>
	/// Generates conditions for speed up on task.
	/// </summary>
	/// <returns>The task sub dialog.</returns>
	/// <param name="taskType">Task type.</param>
	/// <param name="predicate">Predicate.</param>
	public static UIDialogManager.UISubDialogDefinition SpeedUpTaskSubDialog(string taskType, System.Predicate<PlayerTask> predicate) {
		return new UIDialogManager.UISubDialogDefinition() { Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
				new UIDialogManager.UIDialogTaskTrigger() { ShouldApply = true, TaskType = taskType, Predicate = predicate }
			},
			OnEnable = (UIDialogManager.UISubDialogDefinition instance) => {
			    GameObject gameObject = null;

			    // Points at the first task widget of the given type; when none exists no pointer
			    // is shown.
			    foreach (UITaskWidget widget in UITaskList.Instance.TaskWidgets.Values) {
				if (widget.WatchedTask.Type == taskType) {
				    gameObject = widget.gameObject;
				    break;
				}
			    }

			    if (gameObject != null) {
				UIOverlay.Instance.ShowPointer(gameObject, new Vector3(0.45f, 0.075f, 0), 180f, GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial2.speed_up"));
			    }
                        },
			OnDisable = (UIDialogManager.UISubDialogDefinition instance) => {
			    UIOverlay.Instance.HidePointer();
			},
		};
	}

	/// <summary>
	/// Finds an available slot for building type.
	/// </summary>
	/// <returns>The available slot for building type.</returns>
	/// <param name="buildingKey">Building key.</param>
	public static int FindAvailableSlotForBuildingType(string buildingKey, int[] preferredSlotIds) {
		BuildingDefinition buildingDef = GameMetaData.FindBuilding(buildingKey);
		List<int> possibleSlotIds = new List<int>();

		if (BaseMap.Ready) {
			foreach (KeyValuePair<int, BaseBuildingSlot> pair in BaseMap.Slots) {
				// Candidates are empty slots whose category matches the building's; no slots are
				// considered until the base map is ready.
				if (pair.Value.CurrentBuildingInstance == null && pair.Value.Category == buildingDef.Category) {
					possibleSlotIds.Add(pair.Key);
				}
			}
		}

		if (possibleSlotIds.Count > 0) {
			// Slots listed in preferredSlotIds come first, in the order of that array; unlisted
			// slots compare as equal to each other.
			possibleSlotIds.Sort((int x, int y) => {
				int indexOfX = System.Array.IndexOf(preferredSlotIds, x);
				int indexOfY = System.Array.IndexOf(preferredSlotIds, y);
				int result = 0;

				if (-1 == indexOfX) {
					result = (-1 == indexOfY ? 0 : 1);
				} else if (-1 == indexOfY) {
					result = (-1 != indexOfX ? -1 : 0);
				}

				if (0 == result) {
					result = indexOfX - indexOfY;
				}

				return result;});

			// Returns the best slot, or -1 when no free slot fits, for example free slots {4, 7,
			// 9} with preferences {9, 4} give 9.
			return possibleSlotIds[0];
		}

		return -1;
	}
}
