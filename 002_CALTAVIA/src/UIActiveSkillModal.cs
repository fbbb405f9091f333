/*
 * Shows the unlock modal for one active skill key: name, descriptions, cooldown, level, missing
 * requirements and whether the unlock button is enabled. Initialize builds all of it from GameApi
 * and game metadata, and runs again when an active skill update names the current key. Upgrade
 * sends the unlock request through the view manager. The subscription made in Start is removed in
 * OnDestroy.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIActiveSkillModal : MonoBehaviour
{
    public UISprite Image;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel CooldownLabel;
    public UILabel ShortDescriptionLabel;
    public UILabel DescriptionLabel;
    public UIButton ButtonUpgrade;
    public UILabel ButtonUpgradeText;
    public UILabel MissingRequirementsLabel;

    public string CurrentKey
    {
        get;
        private set;
    }
    private int CurrentLevel = 0;
    public string CurrentSpriteName;

    // Use this for initialization
    void Start()
    {
        GameApi.Instance.OnActiveSkillUpdated += OnActiveSkillUpdated;
    }

    void OnActiveSkillUpdated(ActiveSkill newValue, ActiveSkill oldValue)
    {
        // The key comes from the new value, or from the old one when the new value is null.
        var key = newValue == null ? oldValue.Key : newValue.Key;
        Debug.Log("Modal OnHeroSkillUpdated: " + key);
        if (key == CurrentKey)
        {
            Initialize(CurrentKey);
        }
    }

    void OnDestroy()
    {
        GameApi.Instance.OnActiveSkillUpdated -= OnActiveSkillUpdated;
    }

    public void Initialize(string key)
    {
        CurrentKey = key;
        Image.spriteName = CurrentKey;

        ModifierEntry[] modifiersLevel = GameApi.Instance.GetActiveSkillProperties(key, false);
        ModifierEntry[] modifiersNext = GameApi.Instance.GetActiveSkillProperties(key, true);

        // Stays -1 when no act_cooldown modifier exists; with several, the last one wins.
        double cooldown = -1;
        foreach (var modifier in modifiersLevel)
        {
            if (modifier.Key == ModifierType.act_cooldown)
            {
                cooldown = modifier.Value;
            }
        }

        NameLabel.text = GarnetecLocalization.GetFormattedValue("heroskills." + CurrentKey);

        DescriptionLabel.text = GarnetecLocalization.GetFormattedValue("heroskills." + CurrentKey + "_desc", modifiersNext);
        ShortDescriptionLabel.text = GarnetecLocalization.GetFormattedValue("heroskills." + CurrentKey + "_brief");
        if (cooldown > 0)
        {
            // The value is divided by 1000 and truncated before formatting, so 90000 becomes 90.
            CooldownLabel.text = GarnetecLocalization.GetFormattedValue("ui.cooldown_time", NumberFormatter.Duration((int)(cooldown / 1000), false, false));
        }
        else
        {
            CooldownLabel.text = string.Empty;
        }

        var research = GameMetaData.FindActiveSkill(CurrentKey);

        MissingRequirementsLabel.text = string.Empty;
        // Only one reason is shown: having no skill points takes precedence over unmet
        // requirements, and requirement names are appended with no separator.
        if (GameApi.Instance.ActiveSkillPoints <= 0)
        {
            MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("ui.active_skills_no_points");
        }
        else if (!GameApi.Instance.CanUnlockActiveSkill(CurrentKey))
        {
            MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("ui.hero_skill_requirement_missing");
            foreach (var requirement in research.Requirements)
            {
                MissingRequirementsLabel.text += GarnetecLocalization.GetFormattedValue("heroskills." + requirement.Key);
            }
        }

        RefreshLevel();
        RefreshUnlockButton();
    }

    private void RefreshLevel()
    {
        // Level is either 1 when the player already owns the skill or 0, formatted as 01/01 or
        // 00/01.
        int level = GameApi.Instance.GetActiveSkill(CurrentKey, false) != null ? 1 : 0;
        LevelLabel.text = string.Format("{0:00}/01", level);
    }

    /// <summary>
    /// The button is enabled only when the skill is not owned yet and GameApi allows unlocking it.
    /// </summary>
    private void RefreshUnlockButton()
    {
        // Button state
        if (GameApi.Instance.GetActiveSkill(CurrentKey, false) == null && GameApi.Instance.CanUnlockActiveSkill(CurrentKey))
        {
            ButtonUpgrade.isEnabled = true;
        }
        else
        {
            ButtonUpgrade.isEnabled = false;
        }
    }

    public void Upgrade()
    {
        // The modal is not refreshed here; it refreshes only through OnActiveSkillUpdated when an
        // update names this key.
        UIViewManager.Instance.WatchRequest(GameApi.Instance.UnlockActiveSkill(CurrentKey));
    }
}
