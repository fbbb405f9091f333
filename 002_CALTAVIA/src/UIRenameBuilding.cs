/*
 * Renames the vehicle of a building through a license-plate input. Initialize fills the input with
 * the current name. DoRename checks the length, sends the request and hides the enclosing view
 * when it succeeds.
 */
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIRenameBuilding : MonoBehaviour
{
	public BuildingInstance CurrentBuilding;
	public UILicensePlateGenerator PlateGenerator;

	public void Initialize(BuildingInstance currentBuilding)
	{
		Debug.Log("Initialize rename for building: " + currentBuilding.Id);

		this.CurrentBuilding = currentBuilding;
		this.PlateGenerator.NameInput.value = currentBuilding.Name;
		// without this, PlateGenerator will show the text of the last vehicle
		this.PlateGenerator.UpdatePlate();
	}

	public void DoRename()
	{
		// Names failing IsBetweenOrEqual(4, 14) are not sent, and a length hint is shown instead.
		if (this.PlateGenerator.CurrentValue.Length.IsBetweenOrEqual(4, 14))
		{
			UIViewManager.Instance.WatchRequest(GameApi.Instance.RenameVehicle(this.CurrentBuilding.Id, this.PlateGenerator.CurrentValue), obj =>
			{
				// Any status other than SUCCESS leaves the view open without a message here.
				if (obj.Status == RequestStatus.SUCCESS)
				{
					UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.building_info.vehicle_rename_success"));
					this.GetComponentInParent<UIView>().Hide();
				}
			});
		}
		else
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.building_info.vehicle_name_length"));
		}
	}
}
