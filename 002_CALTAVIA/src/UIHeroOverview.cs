/*
 * Fills the hero screen from GameApi.Instance.Hero: name, level and XP progress, wanted and prison
 * status, and merged active modifiers. Start draws every section once and subscribes to six hero
 * events, and each event redraws only the section it affects. OnDestroy removes the same six
 * handlers. OnViewShow redraws all three sections.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIHeroOverview : MonoBehaviour
{
	public GameObject PrisonObject;
	public GameObject PrisonObjectDeactivate;
	public UILabel BountyPoints;
	public UILabel BountyLevelLabel;
	public UILabel BountyValueLabel;
	public UIStarBar DetentionLevelBar;

	public UISprite ProgressBarXp;
	public UILabel ProgressLabelXp;
	public UILabel ProgressLabelXpTotal;
	public UILabel HeroLevel;
	public UILabel HeroNameLabel;

	public UIPanel BuffsPanel;
	public UITable ModifierTable;
	public GameObject ModifierPrefab;

	private void Start()
	{
		HeroNameLabel.text = GameApi.Instance.Hero.Name;

		UpdateViewXp();
		UpdateViewPrison();
		UpdateViewSkills();

		GameApi.Instance.OnHeroNameUpdated += HandleOnHeroNameUpdated;
		GameApi.Instance.OnHeroDetentionUpdated += HandleOnHeroDetentionUpdated;
		GameApi.Instance.OnHeroWantedUpdated += HandleOnHeroWantedUpdated;
		GameApi.Instance.OnHeroXpUpdated += OnXpUpdated;
		GameApi.Instance.OnHeroSkillPointsUpdated += OnHeroSkillPoints;
		GameApi.Instance.OnHeroSkillUpdated += OnHeroSkillUpdated;
	}

	private void OnXpUpdated(long newValue, long oldValue)
	{
		UpdateViewXp();
	}

	private void OnHeroSkillPoints(int newValue, int oldValue)
	{
		UpdateViewSkills();
	}

	private void OnHeroSkillUpdated(string key, int newValue, int oldValue)
	{
		UpdateViewSkills();
	}

	private void HandleOnHeroWantedUpdated(float wanted, float oldValue)
	{
		UpdateViewPrison();
	}

	private void HandleOnHeroDetentionUpdated(long start, long end)
	{
		UpdateViewPrison();
	}

	private void HandleOnHeroNameUpdated(string newValue, string oldValue)
	{
		HeroNameLabel.text = newValue;
	}

	private void OnDestroy()
	{
		GameApi.Instance.OnHeroNameUpdated -= HandleOnHeroNameUpdated;
		GameApi.Instance.OnHeroDetentionUpdated -= HandleOnHeroDetentionUpdated;
		GameApi.Instance.OnHeroWantedUpdated -= HandleOnHeroWantedUpdated;
		GameApi.Instance.OnHeroXpUpdated -= OnXpUpdated;
		GameApi.Instance.OnHeroSkillPointsUpdated -= OnHeroSkillPoints;
		GameApi.Instance.OnHeroSkillUpdated -= OnHeroSkillUpdated;
	}

	private void OnViewShow()
	{
		UpdateViewXp();
		UpdateViewPrison();
		UpdateViewSkills();
	}

	private void UpdateViewXp()
	{
		HeroLevel.text = GarnetecLocalization.GetFormattedValue("ui.hero_level", GameApi.Instance.Hero.Level);

		// Below level 60, the bar shows progress within the current level. It divides in double so
		// the fraction is not cut to zero, so 250 of 1000 gives 0.25. From level 60 on, the bar is
		// full and the max-level text is shown.
		if (GameApi.Instance.Hero.Level < 60)
		{
			ProgressBarXp.fillAmount = (float)((double)GameApi.Instance.Hero.LevelXp / (double)GameApi.Instance.Hero.LevelCap);
			ProgressLabelXp.text = string.Format("{0} / {1}", NumberFormatter.Currency(GameApi.Instance.Hero.LevelXp), NumberFormatter.Currency(GameApi.Instance.Hero.LevelCap));
		}
		else
		{
			ProgressBarXp.fillAmount = 1f;
			ProgressLabelXp.text = GarnetecLocalization.GetFormattedValue("ui.hero_level_max", GameApi.Instance.Hero.Level);
		}

		ProgressLabelXpTotal.text = GarnetecLocalization.GetFormattedValue("ui.hero_xp_total", GameApi.Instance.Hero.Xp);
	}

	private void UpdateViewPrison()
	{
		// Wanted is mapped onto the star bar over a range of 0 to 5, so 3.5 fills 0.7 and the
		// level label shows the floor, 3.
		DetentionLevelBar.Value = GameApi.Instance.Hero.Wanted / 5f;
		BountyLevelLabel.text = Mathf.FloorToInt(GameApi.Instance.Hero.Wanted).ToString();

		// At 5 or more, only the points are shown, without the cap.
		if (GameApi.Instance.Hero.Wanted >= 5f)
		{
			BountyPoints.text = NumberFormatter.Number(GameApi.Instance.Hero.WantedPoints);
		}
		else
		{
			BountyPoints.text = string.Format("{0} / {1}", NumberFormatter.Number(GameApi.Instance.Hero.WantedPoints), NumberFormatter.Number(GameApi.Instance.Hero.WantedCap));
		}

		BountyValueLabel.text = NumberFormatter.Currency(GameApi.Instance.Hero.GetBountyValue());

		// While the hero is detained, the buffs panel is dimmed to 0.3 alpha and the two prison
		// objects swap.
		if (GameApi.Instance.HeroDetained)
		{
			PrisonObject.SetActive(true);
			PrisonObjectDeactivate.SetActive(false);
			BuffsPanel.alpha = 0.3f;
		}
		else
		{
			PrisonObject.SetActive(false);
			PrisonObjectDeactivate.SetActive(true);
			BuffsPanel.alpha = 1f;
		}
	}

	private void UpdateViewSkills()
	{
		// The table is rebuilt from scratch on every call.
		ModifierTable.ClearContent();
		// Entries that share a key are merged into new ModifierEntry objects, so the hero's own
		// entries stay unchanged. For example, two unitAttackBonus entries of 5 and 10 become one
		// widget showing 15.
		var dictionary = new Dictionary<ModifierType, ModifierEntry>();
		foreach (ModifierEntry entry in GameApi.Instance.Hero.ActiveModifierList)
		{
			if (dictionary.ContainsKey(entry.Key))
			{
				dictionary[entry.Key].Value += entry.Value;
			}
			else
			{
				dictionary[entry.Key] =
				new ModifierEntry
				{
					Key = entry.Key,
					Value = entry.Value
				};
			}
		}

		foreach (var modifier in dictionary)
		{
			ModifierTable.AddChildPrefab<UIModifierWidget>(ModifierPrefab).ActiveModifier = modifier.Value;
		}
	}
}
