/*
 * Shows the hero's name with level, the formatted bounty and the wanted stars.
 */
using UnityEngine;

public class UIWantedLevelUp : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel BountyLabel;

    public UIStarBar StarBar;

	public void OnViewShow()
	{
	    NameLabel.text = GameApi.Instance.Hero.Name + " " + GarnetecLocalization.GetFormattedValue("ui.hero_level", GameApi.Instance.Hero.Level);
	    BountyLabel.text = NumberFormatter.Currency(GameApi.Instance.Hero.GetBountyValue());

		// Wanted is divided by five for the bar, so wanted 3 gives 0.6.
		StarBar.Value = GameApi.Instance.Hero.Wanted / 5f;
	}
}
