/*
 * Draws one hero active-skill slot in one of three states: holding a skill, unlocked but empty, or
 * locked behind a hero level. Refresh works out the state from GameApi and runs on Start, on
 * enable, on every active skill update and on each hero level up. ShowInfo uses the same three-way
 * split to open the detail view or to warn that the slot is locked. GetSpriteName is also used by
 * the detail panel to pick icons.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIActiveSkillSlot : MonoBehaviour
{
    /// <summary>
    /// Zero-based; it decides both which skill GameApi returns and which hero level unlocks the
    /// slot.
    /// </summary>
    public int SlotIndex;
    public UISprite IconSprite;
    public UISprite IconSpriteBackground;
    public TweenColor Tween;
    public UICountDown LabelCooldown;

    void Start()
    {
        GameApi.Instance.OnActiveSkillUpdated += OnActiveSkillUpdated;
        GameApi.Instance.OnHeroLevelUp += OnHeroLevelUp;

        Refresh();
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnDestroy()
    {
        GameApi.Instance.OnActiveSkillUpdated -= OnActiveSkillUpdated;
        GameApi.Instance.OnHeroLevelUp -= OnHeroLevelUp;
    }

    void OnActiveSkillUpdated(CALTAVIA.Network.Objects.ActiveSkill newValue, CALTAVIA.Network.Objects.ActiveSkill oldValue)
    {
        Refresh();
    }

    void OnHeroLevelUp(int newLevel, int oldLevel, int power, int credits, int skillPoints)
    {
        Refresh();
    }

    /// <summary>
    /// Unknown or null keys map to an empty string.
    /// </summary>
    public static string GetSpriteName(string key)
    {
        if (key != null)
        {
            switch (key)
            {
                case "act_bountyBonus": return "jackpot";
                case "act_heroCapture": return "got_ya";
                case "act_instantResource": return "Replenishment";
                case "act_movementSpeed": return "charge";
                case "act_preservationRate": return "medcial_advantage";
                case "act_resourceCombat": return "ambush";
                case "act_resourcePreservation": return "protector";
                case "act_resourceRate": return "fast_raid";
                case "act_troopsCapacity": return "full_power";
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Puts the sprite back to the tween's start color and stops the tween, so an inactive skill
    /// does not keep the tweened color.
    /// </summary>
    private void ResetTweenColor()
    {
        GetComponent<UISprite>().color = Tween.from;
        Tween.enabled = false;

    }

    private void Refresh()
    {
        ActiveSkill skill = GameApi.Instance.GetSkillAtSlot(SlotIndex);
        if (skill != null)
        {
            long cooldown = GameApi.Instance.GetActiveSkillCooldown(skill.Key);

            if (skill.IsActive(-1))
            {
                Debug.Log("SKILL ACTIVE: " + skill.Key);
                Tween.Play();
            }
            else
            {
                Debug.Log("SKILL INACTIVE: " + skill.Key);
                ResetTweenColor();
            }

            // While the skill is on cooldown only the grey background icon is visible; otherwise
            // only the coloured one is.
            if (skill.IsOnCooldown(-1))
            {
                IconSpriteBackground.gameObject.SetActive(true);
                IconSprite.gameObject.SetActive(false);
            }
            else
            {
                IconSpriteBackground.gameObject.SetActive(false);
                IconSprite.gameObject.SetActive(true);
            }
            // Alpha is reset because the locked state dims the icon to 0.2.
            IconSprite.alpha = 1f;
            IconSprite.spriteName = GetSpriteName(skill.Key);
            IconSpriteBackground.spriteName = GetSpriteName(skill.Key) + "_grey";
            LabelCooldown.SetTargetTime(skill.Cooldown);
        }
        else if (skill == null && GameApi.Instance.SkillPointsContingent - 1 >= SlotIndex)
        {
            // Reached when SlotIndex is below SkillPointsContingent: with a contingent of 2, slots
            // 0 and 1 are unlocked and slot 2 is locked.
            ResetTweenColor();
            IconSprite.spriteName = "transparent";
            IconSpriteBackground.spriteName = "transparent";
            LabelCooldown.SetTargetTime(0);
        }
        else
        {
            ResetTweenColor();
            // A locked slot shows a faded lock and the hero level that opens it instead of a
            // countdown.
            IconSprite.alpha = 0.2f;
            IconSprite.spriteName = "ui_lock";
            IconSpriteBackground.spriteName = "transparent";
            LabelCooldown.SetOverrideText(GarnetecLocalization.GetFormattedValue("ui.hero_level", LevelForSlot()));
        }
    }

    private int LevelForSlot()
    {
        // Each slot needs twelve more hero levels: slot 0 opens at 12 and slot 2 at 36.
        return (SlotIndex + 1) * 12;
    }

    public void ShowInfo()
    {
        ActiveSkill skill = GameApi.Instance.GetSkillAtSlot(SlotIndex);
        if (skill != null)
        {
            // The view is found by searching the parents, so this slot must sit under a
            // UIActiveSkillsView.
            base.gameObject.GetComponentInParent<UIActiveSkillsView>().ShowForSkill(skill);
        }
        else if (skill == null && GameApi.Instance.SkillPointsContingent - 1 >= SlotIndex)
        {
            // Open the activation page for this particular skill
            Debug.Log("Slot is unlocked but hs no skill!");
            // Null makes the detail panel show its choose-a-skill state.
            base.gameObject.GetComponentInParent<UIActiveSkillsView>().ShowForSkill(null);
        }
        else
        {
            Debug.Log("Slot is locked");
            UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.notification_skill_slot_locked", LevelForSlot()));
            // A locked slot also closes any detail window left open from another slot.
            base.gameObject.GetComponentInParent<UIActiveSkillsView>().SkillDetailWindow.Hide();
        }
    }
}
