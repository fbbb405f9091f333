/*
 * Shows one buildable building in the list. Its build button opens the upgrade view for the
 * selected slot at the next level.
 */
using UnityEngine;

public class UIBuildingListEntry : MonoBehaviour
{
	public UILabel LabelName;
	public UILabel LabelDescription;
	public GameObject HintSelection;
	public UIButton BuildButton;
	public UIBuildingSprite BuildingSprite;
	
	public BuildingDefinition CurrentBuilding { get; private set; }
	public string BuildingType { get { return CurrentBuilding == null ? null : CurrentBuilding.Id; } }

	public void DisplayBuildingData(BuildingDefinition building)
	{
		LabelName.text = building.DisplayName;
		LabelDescription.text = building.Description;
		CurrentBuilding = building;
		
		BuildingSprite.SetSpriteForBuildingDefinition(building);
	}
	
	public void ClickBuildButton()
	{
		// An empty slot builds level 1, and an occupied slot targets its current level plus one,
		// so level 3 gives 4. A building must be selected.
		int targetLevel = 1;
		BaseBuildingSlot slot = ClickableBaseBuilding.SelectedBuilding.Slot;
		if(slot.CurrentBuildingInstance != null)
		{
			targetLevel = slot.CurrentBuildingInstance.Level + 1;
		}
		
		UIViewManager.Instance.BuildingListView.Hide();
		UIViewManager.Instance.ShowBuildingUpgradeView(this.CurrentBuilding, targetLevel);
	}
	
	public void ShowHint()
	{
		this.HintSelection.SetActive(true);
	}
}
