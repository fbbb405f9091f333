using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIUnitGridEntry : MonoBehaviour
{
	public UnitDefinition DisplayUnitDefinition;	// Definition of which troop to display
	public UILabel LabelTitle;						// The text of the button title
	public UILabel LabelCount;						// Underlying count of number of troops
	public GameObject LockedObject;					// shows when unit is not available

	// Use this for initialization
	void Start () {
		LabelTitle.text = GarnetecLocalization.GetFormattedValue("unit."+DisplayUnitDefinition.Key);
		
		GameApi.Instance.OnUnitsChange +=HandleOnUnitsChange;
		GameApi.Instance.OnResearchLevel += HandleOnResearchLevel;

		// Runs after the subscriptions so no unit or research change is missed between setup and
		// the first check.
		CheckUnlock();
	}

	/// <summary>
	/// Remove the event bindings
	/// </summary>
	void OnDestroy()
	{
		GameApi.Instance.OnUnitsChange -= HandleOnUnitsChange;
		GameApi.Instance.OnResearchLevel -= HandleOnResearchLevel;
	}

	void HandleOnResearchLevel(string researchKey, int researchLevel)
	{
		CheckUnlock();
	}

	/// <summary>
	/// Units have changed - check if this was our local unit type and update if yes
	/// </summary>
	/// <param name="key">Type to update</param>
	/// <param name="quantity">Current count of the units</param>
	/// <param name="oldQuantity">Count of the units before the update</param>
	void HandleOnUnitsChange (string key, int quantity, int oldQuantity) 
	{
		if (key == DisplayUnitDefinition.Key)
		{
			// Only changes to this entry's unit key update the count; other unit changes are
			// ignored.
			RefreshCount();
		}	
	}
	
	void OnRefreshUnits(){
		CheckUnlock ();
	}

	/// <summary>
	/// Local button callback that is usually only used for recruitment interaction
	/// Asks the UIViewManager to open the RecruitmentTask View
	/// </summary>
	public void OnUnitSelected()
	{
		UIViewManager.Instance.ShowRecruitmentTaskView(DisplayUnitDefinition);
	}

	/// <summary>
	/// Check if object should be shown as unlocked or as locked.
	/// <para>Units can become unlocked over the research</para>
	/// </summary>
	private void CheckUnlock()
	{
		if (GameApi.Instance.UnitIsUnlocked(DisplayUnitDefinition.Key))
		{
			RefreshCount();
			LockedObject.SetActive(false);
		}
		else
		{
			LockedObject.SetActive(true);
			// A locked unit shows the locked text in the count label instead of a number.
			LabelCount.text = GarnetecLocalization.GetFormattedValue("ui.item_locked");
		}
	}

	/// <summary>
	/// Recount the local Unit amount based on the updated value from the GameApi
	/// </summary>
	private void RefreshCount()
	{
		if ( GameApi.Instance.Units.ContainsKey(DisplayUnitDefinition.Key) )
		{
			LabelCount.text = NumberFormatter.Currency(GameApi.Instance.Units[DisplayUnitDefinition.Key]);
		}
		else
		{
			// A unit with no entry in the Units map shows "0".
			LabelCount.text = "0";
		}
	}
}
