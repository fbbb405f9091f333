/*
 * Fills the research upgrade panel for one research at one level: title, description, effective
 * and original duration, one widget per requirement and per modifier, the button states and the
 * instant-buy cost. SetResearch stores the research and level it receives. Each subscribed GameApi
 * event (research level, building created or updated, resource snapshot) calls it again with those
 * stored values, so the panel follows changing requirements and resources. While the panel is
 * inactive in the hierarchy, SetResearch returns before touching anything. The start buttons send
 * the request and then hide the panel.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using UnityEngine;

/// <summary>
/// Researchview in buildings (in building, select research).
/// </summary>
public class UIResearchUpgradeView : MonoBehaviour
{
    /// <summary>
    /// Title Label (eg. Gold)
    /// </summary>
    public UILabel TitleLabel;
    /// <summary>
    /// Level label (eg. 05/10)
    /// </summary>
    public UILabel LevelLabel;
    /// <summary>
    /// Desc Label
    /// </summary>
    public UILabel DescLabel;
    /// <summary>
    /// Upgrade  Time Label
    /// </summary>
    public UILabel TimeLabel;
    /// <summary>
    /// Upgrade  Original Time Label
    /// </summary>
    public UILabel OriginalTimeLabel;
    /// <summary>
    /// Modifier listview Prefab
    /// </summary>
    public GameObject ModifierPrefab;
    /// <summary>
	/// Requirement prefab
	/// </summary>
	public GameObject RequirementPrefab;
	/// <summary>
	/// Title Label
	/// </summary>
	public UILabel ViewTitle;
	/// <summary>
	/// Subtitle Label
	/// </summary>
	public UILabel ViewSubtitle;
	/// <summary>
	/// Tables
	/// </summary>
	public UITable BuildingModifiersTable;
	public UITable BuildingRequirementsTable;
	/// <summary>
	/// Buttons
	/// </summary>
	public UIButton BuildButton;
	public UIButton PremiumButton;
	public UILabel PremiumCostLabel;
	/// <summary>
	/// Image of selected upgrade
	/// </summary>
	public UISprite ResearchImage;

	/// <summary>
	/// Current selected level.
	/// </summary>
	private int CurrentLevel;

    public ResearchDefinition CurrentResearch
    {
        get;
        private set;
    }
    private bool IsUpgrade;

    /// <summary>
    /// Chooses the localization namespace: active skill upgrades use heroskills keys, and all other
    /// categories use research keys.
    /// </summary>
    private string StringPrefix
    {
        get
        {
            if(CurrentResearch.Category == ResearchCategory.ActiveSkillUpgrade) {
                return "heroskills.";
            } else {
                return "research.";
            }
        }
    }

    void Start()
    {
        // Register callbacks
        GameApi.Instance.OnResearchLevel += HandleOnResearchLevel;
        // Created and updated buildings share one handler, since both only trigger a redraw.
        GameApi.Instance.OnBuildingCreated += HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingUpdated += HandleOnBuildingUpdated;
        GameApi.Instance.OnResourceSnapshot += HandleOnResourceSnapshot;

    }

    void OnDestroy()
    {
        // Remove callbacks
        GameApi.Instance.OnResearchLevel -= HandleOnResearchLevel;
        GameApi.Instance.OnBuildingCreated -= HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingUpdated -= HandleOnBuildingUpdated;
        GameApi.Instance.OnResourceSnapshot -= HandleOnResourceSnapshot;

    }

    void HandleOnResearchLevel(string researchKey, int researchLevel)
    {
        SetResearch(CurrentResearch, CurrentLevel);
    }

    void HandleOnBuildingUpdated(PlayerBuilding building)
    {
        SetResearch(CurrentResearch, CurrentLevel);
    }

    void HandleOnResourceSnapshot(GameApi.ResourceSnapshotData snapshot)
    {
        SetResearch(CurrentResearch, CurrentLevel);
    }

    public void StartResearch()
    {
        StartResearchRequest(false);
    }

    public void StartResearchInstant()
    {
        StartResearchRequest(true);
    }

    public void StartResearchRequest(bool instant)
    {
        // The request goes to WatchRequest with no callback, and the view hides at once instead of
        // waiting for the response.
        UIViewManager.Instance.WatchRequest(GameApi.Instance.StartResearch(CurrentResearch.Key, instant), null);
        UIViewManager.Instance.ResearchUpgradeView.Hide();

    }

    /// <summary>
    /// Show upgrade information
    /// </summary>
	public void SetResearch(ResearchDefinition research, int level)
	{
        // Event handlers call this even while the panel is hidden; returning here leaves the
        // stored research and level unchanged until the next call made while it is visible.
        if(!gameObject.activeInHierarchy) {
            return;
        }

		// Clear old requirement and modifier lists
		BuildingModifiersTable.GetChildList().ForEach(t => Destroy(t.gameObject));
		BuildingRequirementsTable.GetChildList().ForEach(t => Destroy(t.gameObject));

		CurrentResearch = research;
		CurrentLevel = level;

		// The image is copied from static state on UIResearchDetailModal, not from the research
		// definition.
		ResearchImage.atlas = UIResearchDetailModal.CurrentAtlas;
		ResearchImage.spriteName = UIResearchDetailModal.CurrentSpriteName;

       

        DisableLogging.Logger.Log("Upgrade to level " + level);
        ResearchLevelDefinition definition = research.GetLevel(level);

		if(definition == null)
		{
			DisableLogging.Logger.LogError("Research not found:" + research.Key + " level " + level);
			return;
		}

		// Set title and description
		LevelLabel.text = string.Format("{0:00}/{1:00}", level, research.MaxLevel);
		TitleLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + research.Key);

        if(CurrentResearch.Category == ResearchCategory.ActiveSkillUpgrade) {
		    DescLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + research.Key + "_brief");
        } else {
            DescLabel.text = GarnetecLocalization.GetFormattedValue(StringPrefix + research.Key + "_description");
        }

		// Set time
		int upgradeDuration = (int)GameApi.Instance.GetEffectiveResearchDuration(definition.UpgradeDuration);
		TimeLabel.text = NumberFormatter.Duration(upgradeDuration, false, false);
		OriginalTimeLabel.text = NumberFormatter.Duration(definition.UpgradeDuration, false, false);

		// Show requirements
		bool requirementsUnsatisfied = true;
		int premiumReasonCount = 0;
		string runningResearchKey = null;
		List<RequirementResult> fixableRequirements = new List<RequirementResult>();
		foreach (BuildRequirements requirement in definition.Requirements)
		{
			// A TASK_AVAILABLE requirement is tied to a task type; if such a task is running, its
			// first parameter is taken as the key of the research in progress.
			if(requirement.Type == BuildRequirementType.TASK_AVAILABLE)
			{
                // dont use task of this research
                PlayerTask task = GameApi.Instance.GetTaskWithType(requirement.Key);
                if (task != null)
                {
                    runningResearchKey = (string)task.Params[0];

                }
            }
            

			RequirementResult scenarioResult = GameApi.Instance.CheckRequirement(requirement);
			if(!scenarioResult.Passed)
			{
                requirementsUnsatisfied = false;
				// Failures that cannot be overridden, other than task-availability ones, block
				// premium completion; overrideable failures are priced into the instant cost
				// instead.
				if(!scenarioResult.IsOverrideable && scenarioResult.Type != BuildRequirementType.TASK_AVAILABLE)
				{
					premiumReasonCount++;
				}

				if(scenarioResult.IsOverrideable)
				{
					fixableRequirements.Add(scenarioResult);
				}
			}

			// A widget is added for every requirement, whether it passed or not.
			UIRequirementWidget widget = BuildingRequirementsTable.AddChildPrefab<UIRequirementWidget>(RequirementPrefab);
			widget.Requirement = requirement;
		}

        ViewTitle.text = GarnetecLocalization.GetFormattedValue("ui.research_title");
        ViewSubtitle.text = GarnetecLocalization.GetFormattedValue("ui.research_subtitle");
        BuildButton.GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.button_start_research");

        
        // Enable buttons if applicable
        if (requirementsUnsatisfied)
		{
			PremiumButton.isEnabled = true;
			BuildButton.isEnabled = true;
		}
		else
		{
			// Example: one failed overrideable resource requirement and one failed TASK_AVAILABLE
			// requirement give premiumReasonCount 0, so premium stays enabled while the normal
			// build button is off.
			PremiumButton.isEnabled = premiumReasonCount == 0;
			BuildButton.isEnabled = false;
		}

        // Premium is also disabled when the running research task belongs to this same research.
        if (CurrentResearch.Key == runningResearchKey)
        {
            PremiumButton.isEnabled = false;
        }


        // Show modifiers
        if(definition.Modifiers != null)
		{
			foreach (ModifierEntry modifier in definition.Modifiers)
			{
				GameObject instance = NGUITools.AddChild(BuildingModifiersTable.gameObject, ModifierPrefab);
				instance.GetComponent<UIModifierWidget>().ActiveModifier = modifier;
			}
		}

		// Set after all children are added so the tables lay out the new widgets.
		BuildingModifiersTable.repositionNow = true;
		BuildingRequirementsTable.repositionNow = true;
		// The cost is computed from the effective duration and only the overrideable failed
		// requirements.
		PremiumCostLabel.text = NumberFormatter.Currency(GameApi.Instance.GetCreditsForInstantBuy(upgradeDuration, fixableRequirements.ToArray()));
	}
}
