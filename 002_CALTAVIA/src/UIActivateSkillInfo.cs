/*
 * Fills the skill detail panel for one active skill, or for an empty slot when given null, and
 * handles its button. Initialize stores the skill and sets the title, cooldown, description, icon
 * and button state; it runs again with the new value whenever GameApi reports an active skill
 * update. Activate then does one of three things: it opens the instant resource picker, sends an
 * activation request, or, when there is no skill, opens the hero skill view on its preselected
 * tab. The subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;

public class UIActivateSkillInfo : MonoBehaviour
{
    public UILabel LabelTitle;
    public UICountDown LabelCooldown;
    public UILabel LabelCooldownSkill;
    public UILabel LabelDescription;
    public UISprite IconSprite;
    public UIButton ButtonActivate;
    public UILabel ButtonLabel;
    public UIView HeroSkillView;
    public UITabButton PreselectActiveSkillsTab;

    /// <summary>
    /// Set by Initialize and read by Activate to decide what the button does.
    /// </summary>
    private CALTAVIA.Network.Objects.ActiveSkill CurrentSkill;

    void Start()
    {
        GameApi.Instance.OnActiveSkillUpdated += OnActiveSkillUpdated;
    }

    void OnDestroy()
    {
        GameApi.Instance.OnActiveSkillUpdated -= OnActiveSkillUpdated;
    }

    void OnActiveSkillUpdated(CALTAVIA.Network.Objects.ActiveSkill newValue, CALTAVIA.Network.Objects.ActiveSkill oldValue)
    {
        Initialize(newValue);
    }

    public void Initialize(CALTAVIA.Network.Objects.ActiveSkill skill)
    {
        CurrentSkill = skill;

        if (skill != null)
        {
            // These modifiers are passed as format arguments to the localized description.
            ModifierEntry[] modifiers = GameApi.Instance.GetActiveSkillProperties(skill.Key, true);

            LabelTitle.text = GarnetecLocalization.GetFormattedValue("heroskills." + skill.Key);
            LabelCooldown.SetTargetTime(skill.Cooldown);
            long cooldownMs = GameApi.Instance.GetActiveSkillCooldown(skill.Key);
            // Milliseconds become whole seconds: 3600000 becomes 3600.
            LabelCooldownSkill.text = NumberFormatter.Duration((int)(cooldownMs / 1000), false, false);
            LabelDescription.text = GarnetecLocalization.GetFormattedValue("heroskills." + skill.Key + "_desc", modifiers);
            IconSprite.spriteName = UIActiveSkillSlot.GetSpriteName(skill.Key);

            // Cooldown is checked before the active state, so a skill that reports both shows the
            // disabled activate label rather than the active one.
            if (skill.IsOnCooldown(-1))
            {
                ButtonActivate.isEnabled = false;
                ButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.active_skills_info_activate");
            }
            else if (skill.IsActive(-1))
            {
                ButtonActivate.isEnabled = false;
                ButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.active_skills_info_isactive");
            }
            else
            {
                ButtonActivate.isEnabled = true;
                ButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.active_skills_info_activate");
            }
        }
        else
        {
            // With no skill the panel invites the player to pick one; the enabled button then
            // leads to the hero skill view in Activate.
            LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.active_skills_info_unlocked");
            LabelCooldown.SetOverrideText(string.Empty);
            LabelDescription.text = GarnetecLocalization.GetFormattedValue("ui.active_skills_info_unlocked_description");
            IconSprite.spriteName = "transparent";
            ButtonActivate.isEnabled = true;
            ButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.active_skills_info_choose");
        }
    }

    public void Activate()
    {
        if (CurrentSkill != null)
        {
            // This skill sends no request here: it closes the secondary views and opens the
            // resource selection view.
            if (CurrentSkill.Key == "act_instantResource")
            {
                UIView.CloseAllSecondaryViews();
                UIViewManager.Instance.SelectInstantResource.Show(false);
            }
            else
            {
                // On success this shows a notification and hides the panel.
                UIViewManager.Instance.WatchRequest(GameApi.Instance.ActivateActiveSkill(CurrentSkill.Key, null)).OnFinished += (success) =>
                    {
                        if (!success)
                            return;
                        UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.skill_activate_success"));
                        GetComponent<UIView>().Hide();
                    };
            }
        }
        else
        {
            // Null means an empty slot, so the button opens the hero skill view and selects the
            // preselected tab.
            UIView.CloseAllSecondaryViews();
            HeroSkillView.Show(false);
            PreselectActiveSkillsTab.SelectTabIndex();
        }
    }
}
