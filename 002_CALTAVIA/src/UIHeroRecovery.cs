/*
 * Shows the hero's recovery details and whether the hero is detained. OnShowInfo fills in the name
 * and three modifier percentages and sets the jail state. Between Start and OnDestroy, detention
 * updates from GameApi also refresh the jail state.
 */
using UnityEngine;

public class UIHeroRecovery : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel BonusXpLabel;
	public UILabel RetentionXpLabel;
	public UILabel TimeBonusLabel;
	public GameObject InJailObject;
	public GameObject FreeObject;

	private void Start()
	{
		GameApi.Instance.OnHeroDetentionUpdated += HandleOnHeroDetentionUpdated;
	}

	private void OnDestroy()
	{
		GameApi.Instance.OnHeroDetentionUpdated -= HandleOnHeroDetentionUpdated;
	}

	private void HandleOnHeroDetentionUpdated(long start, long end)
	{
		UpdateJailStatus();
	}

	public void OnShowInfo()
	{
		NameLabel.text = GameApi.Instance.Hero.Name;
		// Modifier values are printed as returned, so 25 shows as "+ 25 %".
		BonusXpLabel.text = string.Format("+ {0} %", GameApi.Instance.Modifiers.GetModifier(ModifierType.heroXpBonus));
		RetentionXpLabel.text = string.Format("  {0} %", GameApi.Instance.Modifiers.GetModifier(ModifierType.heroXpRetention));
		TimeBonusLabel.text = string.Format("+ {0} %", GameApi.Instance.Modifiers.GetModifier(ModifierType.heroRestorationSpeedBonus));

		UpdateJailStatus();
	}

	void UpdateJailStatus()
	{
		// Exactly one of the two objects is active at a time.
		InJailObject.SetActive(GameApi.Instance.HeroDetained);
		FreeObject.SetActive(!GameApi.Instance.HeroDetained);
	}
}
