/*
 * Level-up popup that fills the hero's name, level and rewards, shows a new-skill-slot marker at
 * levels 12, 24, 36 and so on, and plays a sound. It reads Hero.Level at call time, so the hero
 * must already carry the new level.
 */
using UnityEngine;

public class UILevelUp : MonoBehaviour {

	public UILabel NameLabel;
	public UILabel CreditsLabel;
	public UILabel PowerLabel;
	public UILabel SkillpointsLabel;
	
	public GameObject NewActiveSkillSlots;
	public AudioClip PlaySound;
	
	
	public void Initialize(int power, int credits, int skillPoints)
	{
		NameLabel.text = GameApi.Instance.Hero.Name + " " + GarnetecLocalization.GetFormattedValue("ui.hero_level", GameApi.Instance.Hero.Level);
		CreditsLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_levelup_credits", credits);
		PowerLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_levelup_power", power);
		SkillpointsLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_levelup_skillpoints", skillPoints);
		
		if(GameApi.Instance.Hero.Level % 12 == 0)
		{
			// new skill slot!
			NewActiveSkillSlots.SetActive(true);
		}
		else
		{
			NewActiveSkillSlots.SetActive(false);
		}
		
		NGUITools.PlaySound(PlaySound);
	}
}
