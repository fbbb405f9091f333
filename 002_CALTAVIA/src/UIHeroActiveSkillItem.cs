/*
 * Shows one active hero skill, named by SkillKey, as owned or not owned, and refreshes when
 * GameApi reports a change to that skill.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIHeroActiveSkillItem : MonoBehaviour
{
	public string SkillKey;
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UILabel LevelLabel;
	public Color MaxLevelColor;
	private int CurrentLevel;

	private void Start()
	{
		GameApi.Instance.OnActiveSkillUpdated += OnActiveSkillUpdated;

		Refresh();
	}

	private void OnActiveSkillUpdated(ActiveSkill newValue, ActiveSkill oldValue)
	{
		// When newValue is null, the key is taken from oldValue instead.
		var changedSkillKey = newValue == null ? oldValue.Key : newValue.Key;
		Debug.Log("Item OnHeroSkillUpdated: " + changedSkillKey);
		if (changedSkillKey == SkillKey)
		{
			Refresh();
		}
	}

	private void Refresh()
	{
		NameLabel.text = GarnetecLocalization.GetFormattedValue("heroskills." + SkillKey);
		DescriptionLabel.text = GarnetecLocalization.GetFormattedValue("heroskills." + SkillKey + "_brief");

		// Active skills have a single level: an owned skill shows as level 1, and any other as 0.
		if (GameApi.Instance.ActiveSkills.ContainsKey(SkillKey))
		{
			SetLevel(1);
		}
		else
		{
			SetLevel(0);
		}
	}

	private void SetLevel(int level)
	{
		CurrentLevel = level;

		if (level == 1)
		{
			LevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.max_level");
			LevelLabel.color = MaxLevelColor;
		}
		else
		{
			// The {0:00} format pads to two digits, so level 0 reads "00/01".
			LevelLabel.text = string.Format("{0:00}/01", level);
			LevelLabel.color = Color.white;
		}
	}

	public void ShowDetails()
	{
		// A UIResearchView must exist among this object's ancestors.
		NGUITools.FindInParents<UIResearchView>(gameObject).ShowActiveSkillDetail(SkillKey);
	}

	private void OnDestroy()
	{
		GameApi.Instance.OnActiveSkillUpdated -= OnActiveSkillUpdated;
	}
}
