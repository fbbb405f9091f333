/*
 * Shows one build requirement as a row: a label with amounts or level text, a type icon, a
 * pass/fail icon and a button for getting more of a missing resource. Start draws the row once,
 * puts it in its unfulfilled state, and then calls Recalculate every second. Recalculate asks
 * GameApi for a fresh RequirementResult and rewrites the label and icon. It calls SetFulfilled or
 * SetUnfulfilled only when the passed state changes, so the button is shown or hidden on those
 * changes rather than on every tick.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;

public class UIRequirementWidget : MonoBehaviour {

    public BuildRequirements Requirement;
    public RequirementResult Result;
    public UILabel ModifierLabel;
    private UISprite Sprite;

    /// <summary>
    /// Holds the state last applied to the icons and button; Recalculate compares the new result
    /// against it, so the two Set methods run only when the state changes.
    /// </summary>
    public bool RequirementPassed = false;

    public UISprite RequirementIcon;
    public UISprite UIFulfilledIcon;

    public string IconNameFulfilled;
    public string IconNameFailed;

    public UIGetResourceItemButton MoreButton;

    void Start () {
        Sprite = GetComponent<UISprite>();
        MoreButton.gameObject.SetActive(false);

        Recalculate();
        // Recalculate may already have set this to true and called SetFulfilled. Forcing it back
        // to false and calling SetUnfulfilled leaves the row unfulfilled, and the first repeated
        // call turns it fulfilled again if the requirement has passed.
        RequirementPassed = false;
        SetUnfulfilled(Requirement.Count);
        InvokeRepeating("Recalculate", 0f, 1);
    }

    /// <summary>
    /// Builds the localization key by putting a prefix for the type in front of the key, e.g.
    /// RESOURCE with key TYPE_1 looks up ui.resource_TYPE_1. The final_upgrade key takes precedence
    /// over every type, and other types fall back to the requirement. prefix.
    /// </summary>
    public string TranslateRequirement(BuildRequirementType type, string key) {
        if (key == "final_upgrade") {
            return GarnetecLocalization.GetFormattedValue("item.finalUpgrade");
        }
        if (type == BuildRequirementType.RESOURCE) {
            return GarnetecLocalization.GetFormattedValue("ui.resource_"+key);
        }
        if (type == BuildRequirementType.BUILDING_LEVEL) {
            return GarnetecLocalization.GetFormattedValue("building."+key);
        }
        if (type == BuildRequirementType.RESEARCH_LEVEL) {
            return GarnetecLocalization.GetFormattedValue("research." + key);
        }
        return GarnetecLocalization.GetFormattedValue("requirement."+key);
    }

	public void Recalculate () {
        var result = GameApi.Instance.CheckRequirement(Requirement);
        var translation = TranslateRequirement(Requirement.Type, Requirement.Key);

        // Resource rows show the numbers alone, so the resource name is dropped unless the key is
        // final_upgrade.
        if (Requirement.Type == BuildRequirementType.RESOURCE &&
            Requirement.Key != "final_upgrade")
        {
            translation = string.Empty;
        }

        if (result.Passed) {
            if (Requirement.Type == BuildRequirementType.RESEARCH_LEVEL)
            {
                // A research needed only at level 1 uses a text without a level, and higher levels
                // use the level variant; Required is passed as the level in both cases.
                if (result.Required == 1)
                {
                    ModifierLabel.text = GarnetecLocalization.GetFormattedValue("ui.requirement_research", result.Required, translation);
                }
                else
                {
                    ModifierLabel.text = GarnetecLocalization.GetFormattedValue("ui.requirement_research_level", result.Required, translation);
                }
            }
            else if (Requirement.Type == BuildRequirementType.BUILDING_LEVEL)
            {
                ModifierLabel.text = GarnetecLocalization.GetFormattedValue("ui.requirement_building_level", result.Required, translation);
            }
            else
            {
                // Other types show amounts, e.g. Have 1500 and Required 3000 appear as the two
                // values formatted by NumberFormatter.Currency, with a slash between them.
                ModifierLabel.text = string.Format("{0} / {1} {2}", NumberFormatter.Currency(result.Have), NumberFormatter.Currency(result.Required), translation);
            }
        } else {
            // The failed branch repeats the passed texts but wraps them in an NGUI color tag; for
            // amounts, only the Have part is tagged.
            if (Requirement.Type == BuildRequirementType.RESEARCH_LEVEL)
            {
                if (result.Required == 1)
                {
                    ModifierLabel.text = string.Format("[aa0000]{0}[-]", GarnetecLocalization.GetFormattedValue("ui.requirement_research", result.Required, translation));
                }
                else
                {
                    ModifierLabel.text = string.Format("[aa0000]{0}[-]", GarnetecLocalization.GetFormattedValue("ui.requirement_research_level", result.Required, translation));
                }
            }
            else if (Requirement.Type == BuildRequirementType.BUILDING_LEVEL)
            {
                ModifierLabel.text = string.Format("[aa0000]{0}[-]", GarnetecLocalization.GetFormattedValue("ui.requirement_building_level", result.Required, translation));       
            }
            else
            {
                ModifierLabel.text = string.Format("[aa0000]{0}[-] / {1} {2}", NumberFormatter.Currency(result.Have), NumberFormatter.Currency(result.Required), translation);
            }
        }

        if (Requirement.Type == BuildRequirementType.BUILDING_LEVEL) {
            RequirementIcon.spriteName = "city_icon";
        } else if (Requirement.Type == BuildRequirementType.RESEARCH_LEVEL) {
            RequirementIcon.spriteName = "lab_icon";
        } else if (Requirement.Type == BuildRequirementType.TASK_AVAILABLE) {
            RequirementIcon.spriteName = "construction_icon";
        } else {
            RequirementIcon.spriteName = UIDefinitions.GetRequirementIcon(Requirement.Key);
        }

        // Passing is applied only on the false-to-true change. While the requirement still fails,
        // the button target is set every second, so it follows the current Required value.
        if (!RequirementPassed && result.Passed) {
            RequirementPassed = true;
            SetFulfilled();
        } else if (!result.Passed) {
            if (RequirementPassed) {
                RequirementPassed = false;
                SetUnfulfilled(result.Required);
            }

            if (Requirement.Type == BuildRequirementType.RESOURCE) {
                MoreButton.TargetValue = result.Required;
            }
            else
            {
                MoreButton.TargetValue = 0;
            }
        }

        Result = result;
	}

    private void SetFulfilled() {
        if (Sprite == null) {
        }

        UIFulfilledIcon.spriteName = IconNameFulfilled;
        // Hides the button and clears its target, so a fulfilled row offers nothing to get.
        MoreButton.gameObject.SetActive(false);
        MoreButton.TargetValue = 0;
    }

    /// <summary>
    /// Shows the button only for resource keys TYPE_1 to TYPE_5 and maps each key to the ItemTypes
    /// value of the same name. Any other resource key leaves the button's visibility as it was but
    /// still gets the target value.
    /// </summary>
    private void SetUnfulfilled(long targetValue = 0) {
        UIFulfilledIcon.spriteName = IconNameFailed;

        if (Requirement.Type == BuildRequirementType.RESOURCE) {
            if (Requirement.Key == "TYPE_1") {
                MoreButton.gameObject.SetActive(true);
                MoreButton.Resource = ItemTypes.TYPE_1;
            } else if (Requirement.Key == "TYPE_2") {
                MoreButton.gameObject.SetActive(true);
                MoreButton.Resource = ItemTypes.TYPE_2;
            } else if (Requirement.Key == "TYPE_3") {
                MoreButton.gameObject.SetActive(true);
                MoreButton.Resource = ItemTypes.TYPE_3;
            } else if (Requirement.Key == "TYPE_4") {
                MoreButton.gameObject.SetActive(true);
                MoreButton.Resource = ItemTypes.TYPE_4;
            } else if (Requirement.Key == "TYPE_5") {
                MoreButton.gameObject.SetActive(true);
                MoreButton.Resource = ItemTypes.TYPE_5;
            }
            MoreButton.TargetValue = targetValue;
        }
        else
        {
            // Requirements that are not resources never offer the button.
            MoreButton.gameObject.SetActive(false);
            MoreButton.TargetValue = 0;
        }
    }
}
