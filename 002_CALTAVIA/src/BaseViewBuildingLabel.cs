using UnityEngine;

/// <summary>
/// Shows the name and level label of a base building while it is selected.
/// </summary>
public class BaseViewBuildingLabel : MonoBehaviour
{
	public GameObject LabelPrefab;
	public Vector3 LabelOffset;

	private UIBaseBuildingLabel AttachedLabel;

	public void Select()
	{
		Deselect();
		GameObject root = GameObject.FindGameObjectWithTag("UILabelPool");
		if(root == null)
		{
			DisableLogging.Logger.LogWarning("UILabelPool not present?!");
			return;
		}

		AttachedLabel = NGUITools.AddChild(root, LabelPrefab).GetComponent<UIBaseBuildingLabel>();
		UIFollowTarget followTarget = AttachedLabel.GetComponent<UIFollowTarget>();
		followTarget.target = transform;
		followTarget.DynamicOffset = LabelOffset;

		BuildingInstance building = GetComponent<ClickableBaseBuilding>().Slot.CurrentBuildingInstance;
		AttachedLabel.SetText(building.Definition.DisplayName, building.Level.ToString(), !string.IsNullOrEmpty(building.Dispatched));
		AttachedLabel.Select();
	}

	public void Deselect()
	{
		// The label plays its tween backwards and then destroys itself.
		if(AttachedLabel != null)
		{
			AttachedLabel.Deselect();
			AttachedLabel = null;
		}
	}
}
