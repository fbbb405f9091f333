/*
 * Shows a panel for building a new structure or upgrading an existing one. The panel lists the
 * target level's modifiers, requirements, build time and instant-buy price, plus a per-level table
 * of modifier values. SetBuilding must run first, because it stores the definition and level that
 * the snapshot handler, the start methods and BuildDetailTable all read, and it sets IsUpgrade and
 * MaxLevel. CheckRequirements fills the requirement widgets and returns the overrideable results
 * that GameApi prices into the gold cost. While the view is shown, each resource snapshot
 * recomputes that cost, and starting a build sends a create or upgrade request and then hides this
 * view and the building list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Requests;
using CALTAVIA.Network.Objects;

public class UIBuildingUpgradeView : MonoBehaviour {
    //---Public
	
	public UILabel TitleLabel;
	public UILabel LevelLabel;
	
	public UILabel DescLabel;
	
	public UILabel TimeLabel;
	public UILabel OriginalTimeLabel;
	
	public GameObject ModifierPrefab;
	public GameObject RequirementPrefab;
	
	public UILabel ViewTitle;
	public UILabel ViewSubtitle;
	
	public UITable BuildingModifiersTable;
	public UITable BuildingRequirementsTable;
	
	public UIBuildingSprite BuildingSprite;
	
	public UITable BuildingDetailTable;
	public GameObject DetailRowPrefab;
	
	public UILabel DetailHeader1;
	public UILabel DetailHeader2;
	public UILabel DetailHeader3;
	public UILabel DetailHeader4;
	
	public UILabel PremiumCostLabel;
	
	public UIButton BuildButton;
	public UIButton PremiumButton;
	
	/// <summary>
	/// Definition set by SetBuilding. While it is still null, BuildingType returns null.
	/// </summary>
	private BuildingDefinition CurrentBuilding;
	/// <summary>
	/// The level the panel targets. This is the requested level, or one less when the definition
	/// has no entry for the requested level.
	/// </summary>
	private int CurrentLevel;
	
	public string BuildingType {
		get {
			if(CurrentBuilding == null)
				return null;

			return CurrentBuilding.Id;
		}
	}

	/// <summary>
	/// The handler is attached only while the view is visible. Both OnViewHide and OnDestroy detach
	/// it, and removing a handler that is no longer attached to a C# event does nothing.
	/// </summary>
	private void OnViewShow() {
		GameApi.Instance.OnResourceSnapshot += OnResourceSnapshot;
	}

	private void OnDestroy() {
		GameApi.Instance.OnResourceSnapshot -= OnResourceSnapshot;
	}

	private void OnViewHide() {
		GameApi.Instance.OnResourceSnapshot -= OnResourceSnapshot;
	}

	/// <summary>
	/// Requirement checks depend on the player's current holdings, so the gold price for instant
	/// building is recomputed on each resource snapshot. The same call also rebuilds the
	/// requirement widgets and button states. It is skipped at max level, where there is no level
	/// left to price.
	/// </summary>
	private void OnResourceSnapshot(GameApi.ResourceSnapshotData snapshot) {
		if(MaxLevel)
			return;

		// CurrentLevel is the target level, so this fetches the level being built, not the one
		// already owned.
		var nextLevel = CurrentBuilding.GetLevel(CurrentLevel);
		if(nextLevel == null)
			return;

		RequirementResult[] reqs;
		// The duration after GameApi's adjustment is truncated to an int before being priced.
		var duration = (int)GameApi.Instance.GetEffectiveBuildDuration(nextLevel.UpgradeDuration);
		CheckRequirements(CurrentBuilding, CurrentLevel, out reqs);

		CurrentInstantCost = GameApi.Instance.GetCreditsForInstantBuy(duration, reqs);
		PremiumCostLabel.text = NumberFormatter.Currency(CurrentInstantCost);
	}
	
	public void StartBuild() {
		StartBuildRequest(false);
	}

	public void StartBuildInstant() {
		// The build request goes out only when the view manager's gold check reports success for
		// CurrentInstantCost.
		UIViewManager.Instance.PrecheckGoldQuantity(CurrentInstantCost, (success) => {
            if (success)
                StartBuildRequest(true);
        }, false);
	}


	/// <summary>
	/// IsUpgrade picks the request. For a new building, the selected object is cast to
	/// BaseBuildingSlot and its Id names the target slot. For an upgrade, the id of the building
	/// instance already in the selected slot is sent.
	/// </summary>
	public void StartBuildRequest(bool instant) {
		if(!IsUpgrade) {
			var selected = ClickableBaseBuilding.SelectedBuilding as BaseBuildingSlot;
			GameApi.Instance.CreateBuilding(selected.Id, CurrentBuilding.Id, instant);
		} else {
			var selected = ClickableBaseBuilding.SelectedBuilding;
			GameApi.Instance.UpgradeBuilding(selected.Slot.CurrentBuildingInstance.Id, instant);
		}
				
		// Both panels close straight after the request is sent, without waiting for a reply.
		UIViewManager.Instance.BuildingListView.Hide();
		UIViewManager.Instance.BuildingUpgradeView.Hide();
	}

	/// <summary>
	/// Fills up to four column headers from the building's base modifier types, then adds one row
	/// per defined level and highlights the row whose number equals CurrentLevel. For example, with
	/// three modifier types the fourth header stays blank, and each row gets three formatted values
	/// and an empty fourth cell.
	/// </summary>
	void BuildDetailTable() {
		var modTypes = CurrentBuilding.GetBaseModifierTypes();
		
		if(modTypes.Count >= 1) {
			DetailHeader1.text = GarnetecLocalization.GetFormattedValue("modifier." + modTypes[0].ToString());
		} else {
			DetailHeader1.text = string.Empty;
		}
		
		if (modTypes.Count >= 2) {
			DetailHeader2.text = GarnetecLocalization.GetFormattedValue("modifier." + modTypes[1].ToString());
		} else {
			DetailHeader2.text = string.Empty;
		}
		
		if (modTypes.Count >= 3) {
			DetailHeader3.text = GarnetecLocalization.GetFormattedValue("modifier." + modTypes[2].ToString());
		} else {
			DetailHeader3.text = string.Empty;
		}
		
		if (modTypes.Count >= 4) {
			DetailHeader4.text = GarnetecLocalization.GetFormattedValue("modifier." + modTypes[3].ToString());
		} else {
			DetailHeader4.text = string.Empty;
		}

        // Old rows are removed first so that repeated SetBuilding calls do not stack rows.
        BuildingDetailTable.ClearContent();

        // Row numbers start at 1, and the same number is passed to GetLevel for each row.
        int index = 1;
		foreach(var level in CurrentBuilding.Levels) {
            var highlight = (index == CurrentLevel);

            // This building id gets a localized text for each level instead of values. For
            // example, row 2 reads the key ending in _2, and the cell stays empty when that key is
            // missing.
            if (CurrentBuilding.Id == "intelligence_agency") {
                var desc = string.Empty;
                if(GarnetecLocalization.HasKey("building.intelligence_agency_" + index.ToString()))
                    desc = GarnetecLocalization.GetFormattedValue("building.intelligence_agency_" + index.ToString());

                BuildingDetailTable.AddChildPrefab<UISpecialTableRow>(DetailRowPrefab)
                    .Initialize(
                    index,
                    highlight,
                    desc,
                    string.Empty,
                    string.Empty,
                    string.Empty
                );
            } else {
				// The branch is chosen by how many modifier types exist, and unused cells get
				// empty strings. With zero types, no row is added for that level.
				var actualLevel = CurrentBuilding.GetLevel(index);
				
                if(modTypes.Count >= 4) {
					BuildingDetailTable.AddChildPrefab<UISpecialTableRow>(DetailRowPrefab)
                        .Initialize(
                            index, 
                            highlight,
                            NumberFormatter.GetStringForModifierValue(modTypes[0], actualLevel.GetModifierValue(modTypes[0])),
                            NumberFormatter.GetStringForModifierValue(modTypes[1], actualLevel.GetModifierValue(modTypes[1])),
                            NumberFormatter.GetStringForModifierValue(modTypes[2], actualLevel.GetModifierValue(modTypes[2])),
                            NumberFormatter.GetStringForModifierValue(modTypes[3], actualLevel.GetModifierValue(modTypes[3]))
                        );
				} else if(modTypes.Count >= 3) {
					BuildingDetailTable.AddChildPrefab<UISpecialTableRow>(DetailRowPrefab)
                        .Initialize(
                            index, 
                            highlight,
                            NumberFormatter.GetStringForModifierValue(modTypes[0], actualLevel.GetModifierValue(modTypes[0])),
                            NumberFormatter.GetStringForModifierValue(modTypes[1], actualLevel.GetModifierValue(modTypes[1])),
                            NumberFormatter.GetStringForModifierValue(modTypes[2], actualLevel.GetModifierValue(modTypes[2])),
                            string.Empty
                        );
				} else if(modTypes.Count >= 2) {
					BuildingDetailTable.AddChildPrefab<UISpecialTableRow>(DetailRowPrefab)
                        .Initialize(
                            index, 
                            highlight,
                            NumberFormatter.GetStringForModifierValue(modTypes[0], actualLevel.GetModifierValue(modTypes[0])),
                            NumberFormatter.GetStringForModifierValue(modTypes[1], actualLevel.GetModifierValue(modTypes[1])),
                            string.Empty,
                            string.Empty
                        );
				} else if(modTypes.Count >= 1) {
					BuildingDetailTable.AddChildPrefab<UISpecialTableRow>(DetailRowPrefab)
                        .Initialize(
                            index, 
                            highlight,
                            NumberFormatter.GetStringForModifierValue(modTypes[0], actualLevel.GetModifierValue(modTypes[0])),
                            string.Empty,
							string.Empty,
							string.Empty
                        );
				}
			}
			
			index++;
		}
	}

	/// <summary>
	/// Gold price last computed for the instant build. StartBuildInstant reads it.
	/// </summary>
	int CurrentInstantCost;
    /// <summary>
    /// IsUpgrade is true for any requested level other than 1. MaxLevel is true when the definition
    /// has no entry for the requested level.
    /// </summary>
    bool IsUpgrade = false;
	bool MaxLevel = false;
	
	/// <summary>
	/// Fills the whole panel for a building and target level. Example: for a definition without
	/// level 6, a request for level 6 sets CurrentLevel to 5 and shows level 5's data. Both buttons
	/// are hidden, both time labels show zero and no modifier widgets are added.
	/// </summary>
	public void SetBuilding(BuildingDefinition building, int level) {
        MaxLevel = false;
		if(level == 1) {
            IsUpgrade = false;
		} else {
            IsUpgrade = true;
        }

        // CheckRequirements clears the requirement table again on its own, so it can also run from
        // the snapshot handler.
        BuildingModifiersTable.ClearContent();
        BuildingRequirementsTable.ClearContent();

		CurrentBuilding = building;
		CurrentLevel = level;

        if (building.GetLevel(level) == null) {
            CurrentLevel = level - 1;
        }

        BuildingSprite.SetSpriteForBuildingDefinition(building);

        var thisLevel = building.GetLevel(level);
        if(thisLevel == null) {
            // max upgrade is reached
            // show max level
            thisLevel = building.GetLevel(level - 1);
            PremiumButton.gameObject.SetActive(false);
            BuildButton.gameObject.SetActive(false);
            MaxLevel = true;
        } else {
            PremiumButton.gameObject.SetActive(true);
            BuildButton.gameObject.SetActive(true);
        }

		// Two-digit zero-padded format, so level 3 of 10 shows 03/10.
		LevelLabel.text = string.Format ("{0:00}/{1:00}", CurrentLevel, building.MaxLevel);

		TitleLabel.text = GarnetecLocalization.GetFormattedValue("building." + building.Id);
		DescLabel.text = GarnetecLocalization.GetFormattedValue("building." + building.Id + "_description");

        // At max level this still reads the previous level's duration, but the labels below show
        // zero instead.
        var duration = (int)GameApi.Instance.GetEffectiveBuildDuration(thisLevel.UpgradeDuration);

        if(!MaxLevel) {
			TimeLabel.text = NumberFormatter.Duration(duration);
		    // The unadjusted duration is shown next to the adjusted one.
		    OriginalTimeLabel.text = NumberFormatter.Duration(thisLevel.UpgradeDuration);
		} else {
			TimeLabel.text = NumberFormatter.Duration(0);
		    OriginalTimeLabel.text = NumberFormatter.Duration(0);
		}

		// Pricing runs CheckRequirements, which sets the title, subtitle, build-button text and
		// button states. At max level that call is skipped, so the upgrade title and subtitle are
		// set here directly.
		if (!MaxLevel) {
            RequirementResult[] reqs;
            CheckRequirements(building, CurrentLevel, out reqs);
            CurrentInstantCost = GameApi.Instance.GetCreditsForInstantBuy(duration, reqs);
            PremiumCostLabel.text = NumberFormatter.Currency(CurrentInstantCost);
        } else {
            ViewTitle.text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_title_upgrade");
            ViewSubtitle.text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_subtitle_upgrade");
        }

        // Modifier widgets appear only for a level that is still to be built.
        if(thisLevel.Modifiers != null) {
            if(!MaxLevel) {
			    foreach(var mod in thisLevel.Modifiers) {
                    BuildingModifiersTable.AddChildPrefab<UIModifierWidget>(ModifierPrefab).ActiveModifier = mod;
			    }
            }
		}

        BuildDetailTable();
	}
	
	/// <summary>
	/// Adds one widget per requirement of the given level and returns through costs every result
	/// GameApi marks overrideable, whether it passed or not. The build button is enabled only when
	/// all requirements pass. The premium button stays enabled unless a failed requirement is
	/// neither overrideable nor a resource requirement. Example: one failed overrideable
	/// requirement plus one failed resource requirement leaves build disabled and premium enabled.
	/// If the level is missing, no labels or buttons change and costs is empty.
	/// </summary>
	void CheckRequirements(BuildingDefinition building, int level, out RequirementResult[] costs) {
		List<RequirementResult> overridableReqs = new List<RequirementResult>();
		int notPurchasableReqs = 0;


        BuildingRequirementsTable.ClearContent();

        var thisLevels = building.GetLevel(level);

        if(thisLevels != null) {
			var passed = true;
            foreach (var req in thisLevels.Requirements) {
                var result = GameApi.Instance.CheckRequirement(req);

                if (!result.Passed) {
                    passed = false;
                    // Failed resource requirements never count against the premium button.
                    if (!result.IsOverrideable && result.Type != BuildRequirementType.RESOURCE)
                        notPurchasableReqs++;
                }

                if (result.IsOverrideable)
                    overridableReqs.Add(result);

                BuildingRequirementsTable.AddChildPrefab<UIRequirementWidget>(RequirementPrefab).Requirement = req;
            }


            // Level 1 means constructing a new building, so the build wording is used. Higher
            // levels use the upgrade wording.
            if (level == 1) {
                ViewTitle.text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_title");
                ViewSubtitle.text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_subtitle");
                BuildButton.GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_button_build");
            } else {
                ViewTitle.text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_title_upgrade");
                ViewSubtitle.text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_subtitle_upgrade");
                BuildButton.GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.upgrade_building_button_upgrade");
            }

			if(passed) {
				PremiumButton.isEnabled = true;
				BuildButton.isEnabled = true;
			} else {
				PremiumButton.isEnabled = notPurchasableReqs == 0;
				BuildButton.isEnabled = false;
			}
		}

        costs = overridableReqs.ToArray();
	}
}
