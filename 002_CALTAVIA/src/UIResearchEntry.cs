/*
 * Shows one research or hero skill row. On Start it looks up the definition by ResearchKey, fills
 * the level label and the localized name and description, and subscribes to GameApi events so the
 * level and lock overlay refresh when research, buildings or hero skills change. HeroSkill decides
 * whether the lookup and the level come from the hero's skill table or the player's research
 * table. Every refresh path ends in SetLevel, the only place that writes the level label, and
 * OnDestroy removes the same four handlers that Start adds.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

/// <summary>
/// Research item of research scroll
/// </summary>
public class UIResearchEntry : MonoBehaviour
{
    public string ResearchKey;

    public UILabel NameLabel;

    public UILabel DescriptionLabel;

    public UILabel LevelLabel;

    public UISprite PreviewImage;

    public GameObject UnlockedObject;

    public bool HeroSkill = false;

    public bool ActiveHeroSkill = false;

    public Color MaxLevelColor;

    /// <summary>
    /// Every event handler and SetLevel read this definition.
    /// </summary>
    private ResearchDefinition CurrentDefinition = null;

    private int CurrentLevel = 0;

    void Start()
    {
        // Register callbacks
        GameApi.Instance.OnHeroSkillUpdated += HandleOnHeroSkillUpdated;
        GameApi.Instance.OnResearchLevel += HandleOnResearchLevel;
        GameApi.Instance.OnBuildingUpdated += HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingCreated += HandleOnBuildingCreated;

        // Try to find research definition
        if (HeroSkill)
        {
            CurrentDefinition = GameMetaData.FindHeroSkill(ResearchKey);
        }
        else
        {
            CurrentDefinition = GameMetaData.FindResearch(ResearchKey);
        }

        if (CurrentDefinition == null)
        {
            DisableLogging.Logger.LogWarning("Research definition not found: " + ResearchKey);
        }
        else
        {
            DisableLogging.Logger.Log("Found:" + CurrentDefinition.name);
        }

        // Set research level
        if (HeroSkill)
        {
            if(GameApi.Instance.Hero.Skills.ContainsKey(ResearchKey)) {
                 SetLevel(GameApi.Instance.Hero.Skills[ResearchKey]);
            } else {
                SetLevel(0);
            }
           
        } else {

            ResearchSetLevel();
        }

        // Localize research name and description
        if (HeroSkill || ActiveHeroSkill)
        {
            // ActiveHeroSkill changes only the localization prefix, not the table the level is
            // read from.
            NameLabel.text = GarnetecLocalization.GetFormattedValue("heroskills." + ResearchKey);
            DescriptionLabel.text = GarnetecLocalization.GetFormattedValue("heroskills." + ResearchKey + "_brief");
        }
        else
        {
            NameLabel.text = GarnetecLocalization.GetFormattedValue("research." + ResearchKey);
            DescriptionLabel.text = GarnetecLocalization.GetFormattedValue("research." + ResearchKey + "_brief");
        }


    }

    void HandleOnBuildingCreated (PlayerBuilding building)
    {
        // Building changes can satisfy or break building-level requirements, so non-hero entries
        // recompute both their level and their lock overlay.
        if (CurrentDefinition.Category != ResearchCategory.Hero)
        {
            ResearchSetLevel();
        }
    }
    void HandleOnBuildingUpdated(PlayerBuilding building)
    {
        if (CurrentDefinition.Category != ResearchCategory.Hero)
        {
            ResearchSetLevel();
        }
    }

    void ResearchSetLevel()
    {
        int level = 0;
        // TryGetValue sets level to 0 when the key is absent, so an unresearched entry shows 00
        // over the total.
        GameApi.Instance.Research.TryGetValue(ResearchKey, out level);
        SetLevel(level);
        // The overlay object is active while CheckResearchUnlocked returns false, that is, while a
        // level requirement of the next level fails.
        UnlockedObject.SetActive(!CheckResearchUnlocked(level));

    }

    /// <summary>
    /// Checks only the requirements of the next level; when GetLevel(current + 1) returns null,
    /// nothing blocks and the result is true. Among failing requirements, only the RESEARCH_LEVEL
    /// and BUILDING_LEVEL types make the result false, and failures of any other type are ignored
    /// here.
    /// </summary>
    bool CheckResearchUnlocked(int currentLevel)
    {
        bool researchAvailable = true;
        if (CurrentDefinition.GetLevel(currentLevel + 1) != null)
        {
            foreach (BuildRequirements requirement in CurrentDefinition.GetLevel(currentLevel + 1).Requirements)
            {
                RequirementResult scenarioResult = GameApi.Instance.CheckRequirement(requirement);
                if (!scenarioResult.Passed)
                {
                    if (requirement.Type == BuildRequirementType.RESEARCH_LEVEL || requirement.Type == BuildRequirementType.BUILDING_LEVEL)
                    {
                        if (requirement.Type == BuildRequirementType.BUILDING_LEVEL)
                        {
                            researchAvailable = false;
                        }

                        if (requirement.Type == BuildRequirementType.RESEARCH_LEVEL)
                        {
                            researchAvailable = false;
                        }
                    }
                }
            }
        }

        return researchAvailable;
    }

    void OnDestroy()
    {
        // Remove callbacks
        GameApi.Instance.OnHeroSkillUpdated -= HandleOnHeroSkillUpdated;
        GameApi.Instance.OnResearchLevel -= HandleOnResearchLevel;
        GameApi.Instance.OnBuildingUpdated -= HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingCreated -= HandleOnBuildingCreated;

    }

    void HandleOnHeroSkillUpdated(string key, int newValue, int oldValue)
    {
        // Only hero-category definitions react, and only to their own key.
        if (CurrentDefinition.Category == ResearchCategory.Hero && key == CurrentDefinition.Key)
        {
            TryFindLevel();
        }

    }

    void HandleOnResearchLevel(string researchKey, int researchLevel)
    {
        if (CurrentDefinition.Category != ResearchCategory.Hero)
        {
            // Any research level change can alter this entry's requirements, so the lock state is
            // recomputed for every key; the level is re-read a second time only for a matching
            // key.
            ResearchSetLevel();
            if (researchKey == CurrentDefinition.Key)
            {
                TryFindLevel();
            }
        }
    }

    /// <summary>
    /// Re-reads the level from the hero skill or research table according to HeroSkill, redraws it
    /// through SetLevel and returns it; ShowDetails depends on the returned value.
    /// </summary>
    int TryFindLevel()
    {
        if (HeroSkill)
        {
            if(GameApi.Instance.Hero.Skills.ContainsKey(ResearchKey)) {
                 SetLevel(GameApi.Instance.Hero.Skills[ResearchKey]);
            } else {
                SetLevel(0);
            }
        }
        else
        {
            if (GameApi.Instance.Research.ContainsKey(ResearchKey))
            {
                SetLevel(GameApi.Instance.Research[ResearchKey]);
            }
            else
            {
                SetLevel(0);
            }
        }
        return CurrentLevel;
    }

    void SetLevel(int level)
    {
        CurrentLevel = level;
        // A level equal to the number of defined levels counts as maximum. With 10 levels, level
        // 10 shows the localized max text in MaxLevelColor, while level 5 shows 05/10 in white.
        if (level == CurrentDefinition.Levels.Length)
        {
            LevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.max_level");
            LevelLabel.color = MaxLevelColor;
        }
        else
        {
            LevelLabel.text = string.Format("{0:00}/{1:00}", level, CurrentDefinition.Levels.Length);
            LevelLabel.color = Color.white;
        }
    }

    public void ShowDetails()
    {
        // A UIResearchView must exist among the parents; the level passed is freshly read instead
        // of the cached CurrentLevel.
        NGUITools.FindInParents<UIResearchView>(gameObject).ShowResearchDetail(CurrentDefinition, TryFindLevel(), PreviewImage.spriteName);
    }
}
