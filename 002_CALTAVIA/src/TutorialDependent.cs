using UnityEngine;

/// <summary>
/// Component to control a dialog if it's being called by tutorial. Tutorial gets checked
/// </summary>
public class TutorialDependent : MonoBehaviour {
	/// <summary>
	/// check whether this dialog should be visible or not
	/// </summary>
	/// <returns><c>true</c> if should show; otherwise, <c>false</c>.</returns>
	public static bool ShouldShow() {
		// Always shows when the tutorial version is below 2; from version 2 on, shows only once
		// the "hq" building reaches level 3.
		return 2 > GameApi.Instance.TutorialVersion || 3 <= GameApi.Instance.GetBuildingByKey("hq").Level;
	}

	private void CheckVisibility(CALTAVIA.Network.Objects.PlayerBuilding building) {
		// Only an "hq" update can change the outcome of ShouldShow, so other building updates are
		// ignored.
		if ("hq".Equals(building.Type)) {
			gameObject.SetActive(ShouldShow());
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		// Below tutorial version 2 ShouldShow is always true, so no subscription is needed;
		// OnDestroy checks the same condition to unsubscribe symmetrically.
		if (2 <= GameApi.Instance.TutorialVersion) {
				GameApi.Instance.OnBuildingUpdated += CheckVisibility;

				gameObject.SetActive(ShouldShow());
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy() {
		if (2 <= GameApi.Instance.TutorialVersion) {
			GameApi.Instance.OnBuildingUpdated -= CheckVisibility;
		}
	}
}
