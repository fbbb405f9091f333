/*
 * Modal for a junkyard: a level title, a unit bar and "units / max" text. With 30 of 120 units it
 * gives a fill of 0.25 and "30 / 120".
 */
using UnityEngine;

public class UIJunkyardInfo : UIModalDialog {
	public UISprite Bar;
	public UILabel BarLabel;

	public void Show(ClickableWorldBuilding junkyard)
	{
		TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.selected_Junkyard_"+junkyard.GetResourceType()+"_level", junkyard.GetLevel());
		// The float casts prevent integer division, which would give 0 for any partly full
		// junkyard.
		Bar.fillAmount = (float)junkyard.Units / (float)junkyard.UnitsMax;
		BarLabel.text = string.Format("{0} / {1}", junkyard.Units, junkyard.UnitsMax);

		GetComponent<UIView>().Show(false);
	}
}
