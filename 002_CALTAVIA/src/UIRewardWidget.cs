/*
 * Fills one row of a reward list, either from plain values or from a RewardItem. For an item it
 * chooses the name form, whether the amount shows, and the name color from the item's type and
 * key.
 */
using System;
using UnityEngine;

public class UIRewardWidget : MonoBehaviour
{
	public UILabel NameLabel;

	public UILabel ValueLabel;

	public UISprite IconSprite;

	public void Initialize(string type, string spriteName, int count)
	{
		this.NameLabel.text = type;
		this.ValueLabel.text = NumberFormatter.Currency(count);
		this.IconSprite.spriteName = spriteName;
	}

	public void Initialize(RewardItem rewardItem)
	{
		// Resources with a "TYPE_" key use LocalizedName(true, false) and then blank the value
		// label that the inner Initialize just filled, so only the name text shows.
		if (rewardItem.Reward == CALTAVIA.Network.Objects.RewardType.RESOURCE && rewardItem.Key.StartsWith("TYPE_"))
		{
			this.Initialize(rewardItem.LocalizedName(true, false), rewardItem.SpriteName, rewardItem.Count);
			this.ValueLabel.text = string.Empty;
		}
		else
		{
			this.Initialize(rewardItem.LocalizedName(false, false), rewardItem.SpriteName, rewardItem.Count);
		}
		// Equipment items (keys starting "eq_") take their rarity color. Every other reward is set
		// back to white so a color from earlier use of the widget doesn't remain.
		if (rewardItem.Reward == CALTAVIA.Network.Objects.RewardType.ITEM && rewardItem.Key.StartsWith("eq_"))
		{
			this.NameLabel.color = rewardItem.RarityColor;
		}
		else
		{
			this.NameLabel.color = Color.white;
		}
	}
}
