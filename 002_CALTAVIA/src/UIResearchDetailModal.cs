/*
 * Detail modal for a research item or a hero skill. Initialize fills every part from a
 * ResearchDefinition and the current level: the image atlas, the texts, the effect values, a
 * per-level table, the upgrade buttons, and any missing requirements for the next level. Start
 * subscribes to GameApi's hero skill and research level events, whose handlers call Initialize
 * again when the shown entry's level changes; OnDestroy unsubscribes. The upgrade buttons either
 * send a hero skill learn request or open the research upgrade view.
 */
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using UnityEngine;


public class UIResearchDetailModal : MonoBehaviour
{
    public UISprite Image;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel ShortDescriptionLabel;
    public UILabel DescriptionLabel;
    public UILabel RequirementLabel;
    public GameObject EffectsObject;
    public GameObject UnlockObject;
    public UILabel EffectCurrent;
    public UILabel EffectNext;
    public UIGrid Buttons;
    public UIButton ButtonUpgrade;
    public UIButton ButtonMax;
    public UILabel ButtonUpgradeText;
    public GameObject DetailsTableRowPrefab;
    public Color RowColorActive;
    public UITable DetailsTable;
    public UILabel DetailsTableHeader;
    public GameObject DisableOnMax;
    public UILabel MissingRequirementsLabel;
    public UIAtlas ResearchAtlas;
    public UIAtlas UnitAtlas;
    public UIAtlas UnitDefensiveAtlas;
    public UITweener TweenUpgrade;

    /// <summary>
    /// This is static, so it holds the atlas and sprite of whichever modal was initialized last;
    /// both this field and CurrentSpriteName are set on every Initialize call.
    /// </summary>
    public static UIAtlas CurrentAtlas;

    public static string CurrentSpriteName;

    public ResearchDefinition CurrentDefinition { get; private set; }
    /// <summary>
    /// The level passed to the last Initialize call; StartUpgrade asks for the level after it.
    /// </summary>
    int CurrentLevel;

	bool IsHeroSkill { get { return CurrentDefinition.Category == ResearchCategory.Hero; } }

    bool IsHeroActiveSkill { get { return CurrentDefinition.Category == ResearchCategory.ActiveSkillUpgrade; } }

    /// <summary>
    /// Hero skill and active skill texts live under "heroskills.", and all others under
    /// "research.".
    /// </summary>
    string StringPrefix { get { return IsHeroSkill || IsHeroActiveSkill ? "heroskills." : "research."; } }

    void Start()
    {
        GameApi.Instance.OnHeroSkillUpdated += HandleOnHeroSkillUpdated;
        GameApi.Instance.OnResearchLevel += HandleOnResearchLevel;
    }

    /// <summary>
    /// Must run before the event handlers fire, because they read CurrentDefinition. Calling it
    /// again rebuilds everything for the new level, including the details table.
    /// </summary>
    public void Initialize(ResearchDefinition definition, int currentLevel, string spriteName = "")
    {
        // Hero skills keep whatever atlas the image already has. Other entries use the trap atlas
        // for trap units, the unit atlas for other units, and the research atlas when the key
        // names no unit.
        if (definition.Category != ResearchCategory.Hero)
        {
            UnitDefinition unit = GameMetaData.FindUnit(definition.Key);
            if (unit != null)
            {
                if (unit.Trap)
                {
                    Image.atlas = UnitDefensiveAtlas;
                }
                else
                {
                    Image.atlas = UnitAtlas;
                }
            }
            else
            {
                Image.atlas = ResearchAtlas;
            }
        }

        // The default empty name keeps the current sprite, which is how the level-change handlers
        // reuse it.
        if (spriteName != string.Empty)
        {
            Image.spriteName = spriteName;
        }

        CurrentAtlas = Image.atlas;
        CurrentSpriteName = Image.spriteName;

        CurrentDefinition = definition;
        CurrentLevel = currentLevel;
        // SetLevel reads CurrentDefinition, so the definition must be stored first.
        SetLevel(currentLevel);
        NameLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + CurrentDefinition.name);

        if (IsHeroActiveSkill)
        {
            ResearchLevelDefinition def;
            ModifierEntry[] filteredModifiers;

            // Upgradable active skills describe the next level's modifiers, so level 2 shows level
            // 3's; non-upgradable ones describe the current level.
            if (definition.IsUpgradable)
            {
                def = CurrentDefinition.GetLevel(currentLevel + 1);
                filteredModifiers = def != null ? def.SkillFilteredModifiers() : null;
            }
            else
            {
                def = CurrentDefinition.GetLevel(currentLevel);
                filteredModifiers = def != null ? def.SkillFilteredModifiers() : null;
            }

            if (filteredModifiers != null)
            {
                DescriptionLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + CurrentDefinition.name + "_research_desc", filteredModifiers);
            }
            else
            {
                // If that level has no definition, as with the next level at max, the description
                // falls back to the modifiers of MaxLevel.
                DescriptionLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + CurrentDefinition.name + "_research_desc", CurrentDefinition.GetLevel(CurrentDefinition.MaxLevel).SkillFilteredModifiers());
            }
        }
        else
        {
            DescriptionLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + CurrentDefinition.name + "_description");
        }
        ShortDescriptionLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + CurrentDefinition.name + "_brief");

        // The effects and unlock panels are both hidden for detailed-description entries and for
        // active skills; otherwise the upgradable flag shows exactly one of them.
        if (CurrentDefinition.DetailedLevelDescription || IsHeroActiveSkill)
        {
            EffectsObject.SetActive(false);
            UnlockObject.SetActive(false);
        }
        else
        {
            EffectsObject.SetActive(definition.IsUpgradable);
            UnlockObject.SetActive(!definition.IsUpgradable);
        }

        if (definition.IsUpgradable)
        {
            DisableOnMax.SetActive(true);

            // The two effect labels show the percent modifiers for the current and the next level;
            // at MaxLevel, DisableOnMax is hidden again right after being shown.
            EffectCurrent.text = string.Format("+ {0}%", CurrentDefinition.GetModifierDescription(currentLevel));
            EffectNext.text = string.Format("+ {0}%", CurrentDefinition.GetModifierDescription(currentLevel + 1));
            

            if (currentLevel == definition.MaxLevel)
            {
                DisableOnMax.SetActive(false);
            }
        }

        // Old rows are removed before new ones are added, so repeated Initialize calls don't stack
        // rows.
        DetailsTable.ClearContent();

        if (definition.IsUpgradable)
        {
            if (CurrentDefinition.DetailedLevelDescription)
            {
                // Detailed entries take the header from "research." plus the Key, not from
                // StringPrefix plus the name.
                DetailsTableHeader.text = GarnetecLocalization.GetFormattedValue("research." + CurrentDefinition.Key);
            }
            else
            {
                DetailsTableHeader.text = GarnetecLocalization.GetFormattedValue(definition.GetModifierDescriptionType());
            }

            // Levels are numbered from 1 in array order, and the row whose number equals
            // currentLevel is coloured; at level 0 no row is coloured.
            int i = 1;

            foreach (var item in definition.Levels)
            {
                Transform row = DetailsTable.AddChildPrefab<UISprite>(DetailsTableRowPrefab).transform;
                // The row prefab must have the level label as its first child and the text label
                // as its second.
                UILabel rowLevel = row.GetChild(0).GetComponent<UILabel>();
                UILabel rowText = row.GetChild(1).GetComponent<UILabel>();



                rowLevel.text = i.ToString();

                if (currentLevel == i)
                {
                    rowText.color = RowColorActive;
                }

                if (CurrentDefinition.DetailedLevelDescription)
                {
                    // Detailed rows use one localized text per level, so name "x" at level 2 reads
                    // StringPrefix + "x_2".
                    rowText.text = GarnetecLocalization.GetFormattedValue(StringPrefix + CurrentDefinition.name + "_" + i);
                }
                else
                {
                    rowText.text = GarnetecLocalization.GetFormattedValue("ui.increase_percent", definition.GetModifierDescription(i));
                    
                }

                i++;
    
            }
        }
        else
        {
            // Non-upgradable entries get a single row numbered 1 that repeats the short
            // description; it is coloured when currentLevel is 1.
            DetailsTableHeader.text = string.Empty;
            Transform row = DetailsTable.AddChildPrefab<UISprite>(DetailsTableRowPrefab).transform;
            UILabel rowLevel = row.GetChild(0).GetComponent<UILabel>();
            UILabel rowText = row.GetChild(1).GetComponent<UILabel>();

            rowLevel.text = "1";

            if (currentLevel == 1)
            {
                rowText.color = RowColorActive;
            }

            rowText.text = ShortDescriptionLabel.text;
        }

        DetailsTable.repositionNow = true;


        // hide max button
        if (ButtonMax != null)
        {
            // The max button is hidden first and is shown again below only for a hero skill that
            // can still be raised.
            ButtonMax.isEnabled = false;
            ButtonMax.gameObject.SetActive(false);
        }

        // A hero with no points left blocks upgrading before the level is checked; otherwise a
        // level of MaxLevel or above disables the button.
        if (definition.Category == ResearchCategory.Hero && GameApi.Instance.Hero.Points <= 0)
        {
            ButtonUpgrade.isEnabled = false;
            ButtonUpgradeText.text = GarnetecLocalization.GetFormattedValue("ui.button_no_points_left");
        }
        else
        {
            if (currentLevel >= definition.MaxLevel)
            {
                ButtonUpgrade.isEnabled = false;
                ButtonUpgradeText.text = GarnetecLocalization.GetFormattedValue("ui.button_maxlevel");
            }
            else
            {
                ButtonUpgrade.isEnabled = true;
                if (definition.Category == ResearchCategory.Hero)
                {
                    ButtonUpgradeText.text = GarnetecLocalization.GetFormattedValue("ui.button_heroskill_upgrade");
                    if (ButtonMax != null)
                    {
                        ButtonMax.isEnabled = true;
                        ButtonMax.gameObject.SetActive(true);
                    }
                }
                else
                {
                    ButtonUpgradeText.text = GarnetecLocalization.GetFormattedValue("ui.button_research_upgrade");
                }

            }
        }
        if (Buttons != null)
        {
            Buttons.repositionNow = true;
        }

        // Any failing next-level requirement sets passed to false, but only hero skills have their
        // buttons changed by it.
        bool passed = true;

        if (MissingRequirementsLabel != null)
        {
            // The label is reset so the first missing requirement finds it empty and adds the
            // lead-in.
            MissingRequirementsLabel.text = string.Empty;
        }
        
        // At max level there is no next level, so no requirement is checked and passed stays true.
        if (definition.GetLevel(currentLevel+1) != null)
        {
            foreach (BuildRequirements item in definition.GetLevel(currentLevel + 1).Requirements)
            {
                RequirementResult res = GameApi.Instance.CheckRequirement(item);
                if (!res.Passed)
                {
                    passed = false;

                    if (MissingRequirementsLabel != null)
                    {
                        // Missing requirements build one line: a lead-in, then the details joined
                        // by ", ". Two failures give the lead-in + detail1 + ", " + detail2.
                        if (definition.Category == ResearchCategory.Hero)
                        {
                            if (MissingRequirementsLabel.text == string.Empty)
                            {
                                MissingRequirementsLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_skill_requirement_missing");
                            }
                            else
                            {
                                MissingRequirementsLabel.text += ", ";
                            }

                            MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("ui.hero_skill_requirement_missing_detail", GarnetecLocalization.GetFormattedValue("heroskills." + item.Key), item.Count);
                        }
                        else if (definition.Category == ResearchCategory.ActiveSkillUpgrade)
                        {
                            // Resource and NONE requirements are left out of the text, although
                            // they have already set passed to false.
                            if (item.Type == BuildRequirementType.RESOURCE || item.Type == BuildRequirementType.NONE) continue;

                            if (MissingRequirementsLabel.text == string.Empty)
                            {
                                MissingRequirementsLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_skill_requirement_missing");
                            }
                            else
                            {
                                MissingRequirementsLabel.text += ", ";
                            }

                            if (item.Type == BuildRequirementType.BUILDING_LEVEL)
                            {
                                // Building requirements use "building." names; any other type
                                // shown here is named as a hero skill.
                                MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("ui.hero_skill_requirement_missing_detail", GarnetecLocalization.GetFormattedValue("building." + item.Key), item.Count);
                            }
                            else
                            {
                                MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("ui.hero_skill_requirement_missing_detail", GarnetecLocalization.GetFormattedValue("heroskills." + item.Key), item.Count);
                            }
                        }
                        else
                        {
                            // Plain research lists only research-level and building-level
                            // requirements; other failing types are not shown.
                            if (item.Type == BuildRequirementType.RESEARCH_LEVEL || item.Type == BuildRequirementType.BUILDING_LEVEL)
                            {
                                if (MissingRequirementsLabel.text == string.Empty)
                                {
                                    MissingRequirementsLabel.text = GarnetecLocalization.GetFormattedValue("ui.research_skill_requirement_missing");
                                }
                                else
                                {
                                    MissingRequirementsLabel.text += ", ";
                                }

                                if (item.Type == BuildRequirementType.BUILDING_LEVEL)
                                {
                                    MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("ui.research_skill_requirement_missing_detail", GarnetecLocalization.GetFormattedValue("building." + item.Key), item.Count);
                                }
                                else
                                {
                                    MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("ui.research_skill_requirement_missing_detail", GarnetecLocalization.GetFormattedValue("research." + item.Key), item.Count);
                                }
                                
                            }
                        }
                    }
                }
            }
        }
        
        // Only hero skills with unmet requirements get the upgrade button turned off and the max
        // button hidden.
        if (definition.Category == ResearchCategory.Hero && !passed)
        {
            ButtonUpgrade.isEnabled = false;
            if (ButtonMax != null)
            {
                ButtonMax.gameObject.SetActive(false);
            }
        }

        // The buttons are repositioned again because the max button may have been hidden after the
        // first pass.
        if (Buttons != null)
        {
            Buttons.repositionNow = true;
        }
    }

    /// <summary>
    /// Refreshes only when this modal shows a Hero-category skill with the same key, then replays
    /// the upgrade tween from the start.
    /// </summary>
    void HandleOnHeroSkillUpdated(string key, int newValue, int oldValue)
    {
        if (IsHeroSkill && key == CurrentDefinition.Key)
        {
            Initialize(CurrentDefinition, newValue);

            if (TweenUpgrade != null)
            {
                TweenUpgrade.ResetToBeginning();
                TweenUpgrade.PlayForward();
            }
        }
    }

	void HandleOnResearchLevel(string researchKey, int researchLevel)
    {
        // Refreshes any non-Hero entry whose key matches the updated research, active skill
        // upgrades included.
        if (!IsHeroSkill && researchKey == CurrentDefinition.Key)
        {
            Initialize(CurrentDefinition, researchLevel);

            if (TweenUpgrade != null)
            {
                TweenUpgrade.ResetToBeginning();
                TweenUpgrade.PlayForward();
            }
        }
    }

    void SetLevel(int level)
    {
        // Shows the level against the number of defined levels, two digits each, so 3 of 10 reads
        // "03/10".
        LevelLabel.text = string.Format("{0:00}/{1:00}", level, CurrentDefinition.Levels.Length);
    }
    
    /// <summary>
    /// Hero skills are learned directly by name; every other category opens the upgrade view for
    /// the level after CurrentLevel.
    /// </summary>
    public void StartUpgrade()
    {
        if (CurrentDefinition.Category == ResearchCategory.Hero)
        {
            UIViewManager.Instance.WatchRequest(GameApi.Instance.LearnHeroSkill(CurrentDefinition.name, false));
        }
        else
        {
            UIViewManager.Instance.ShowResearchUpgradeView(CurrentDefinition, CurrentLevel + 1);
        }
    }
    /// <summary>
    /// Sends the same hero skill learn request as StartUpgrade, but with its flag set to true.
    /// </summary>
    public void MaximiseLevel(){
         UIViewManager.Instance.WatchRequest(GameApi.Instance.LearnHeroSkill(CurrentDefinition.name, true));
    }
	void OnDestroy()
	{
        GameApi.Instance.OnHeroSkillUpdated -= HandleOnHeroSkillUpdated;
        GameApi.Instance.OnResearchLevel -= HandleOnResearchLevel;
    }
}
