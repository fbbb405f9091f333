/*
 * Fills the name and value labels from ActiveModifier once in Start, so the field must be set
 * before then and later changes are not shown.
 */
using UnityEngine;

public class UIModifierWidget : MonoBehaviour {

	public ModifierEntry ActiveModifier;
	public UILabel ModifierNameLabel;
	public UILabel ModifierValueLabel;
	
	void Start () {
		ModifierNameLabel.text = GarnetecLocalization.GetFormattedValue("modifier."+ActiveModifier.Key.ToString());
		ModifierValueLabel.text = NumberFormatter.GetStringForModifierValue(ActiveModifier.Key, ActiveModifier.Value);
	}
}
