using CALTAVIA.Network.Messages;
using UnityEngine;

public class UIUnitInformation : MonoBehaviour 
{
	public UnitDefinition Unit;			// The unit description to show
	public UILabel UnitName;			// Name of the unit
	public UILabel UnitTier;			// Unit tier level
	public UILabel UnitCategory;		// Category (light,heavy, trap, scout)
	public UILabel AttackLabel;			// Attack power
	public UILabel DefenseLabel;		// Defense power
	public UILabel HealthLabel;			// Total health
	public UILabel SpeedLabel;			// base speed for marching
	public UILabel PowerLabel;			// Total Points
	public UILabel LoadLabel;			// Capacity/Load to transport resources
	public UILabel UpkeepLabel;			// Tributes needed to support the unit
	public UILabel UnitCountLabel;		// Number of units
	
	/// <summary>
	/// Fill all objects in the UI
	/// </summary>
	void Start () {
		ShowInfo();
	}

	/// <summary>
	/// Fills all Labels in the UI
	/// </summary>
	public void ShowInfo()
	{
		UnitName.text = GarnetecLocalization.GetFormattedValue("unit."+Unit.Key);
		UnitTier.text = Unit.Tier.ToString();
		// The category enum name is lowercased to form the key, for example "ui.units_category_"
		// plus the lowercased name.
		UnitCategory.text = GarnetecLocalization.GetFormattedValue("ui.units_category_"+Unit.Category.ToString().ToLower());
		
		UpkeepLabel.text = Unit.Upkeep.ToString();
		AttackLabel.text = Unit.Attack.ToString();
		DefenseLabel.text = Unit.Defense.ToString();
		HealthLabel.text = Unit.Health.ToString();
		SpeedLabel.text = Unit.Speed.ToString();
		PowerLabel.text = Unit.Power.ToString();
		LoadLabel.text = Unit.Load.ToString();
		
		UnitCountLabel.text = NumberFormatter.Currency(GameApi.Instance.GetUnitCount(Unit.Key));
	}
}
