/*
 * Fills one reward row from a RewardData converted into a RewardItem. Resources show only a
 * localized name, with CREDITS using different name flags, while other rewards show the name plus
 * a formatted count. The int overload instead shows a localized "more items" line and hides the
 * icon.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIEventRewardEntry : MonoBehaviour
{
	public UILabel Label;

	public UILabel LabelCount;

	public UISprite Sprite;

	public void Initialize(RewardData reward)
	{
		RewardItem rewardItem = UIRewardConverter.Convert(reward);
		if (rewardItem.Reward == RewardType.RESOURCE)
		{
			if (rewardItem.Key == "CREDITS")
			{
				Label.text = rewardItem.LocalizedName(false, true);
				LabelCount.text = string.Empty;
			}
			else
			{
				Label.text = rewardItem.LocalizedName(true, false);
				LabelCount.text = string.Empty;
			}
		}
		else
		{
			Label.text = rewardItem.LocalizedName(false, false);
			LabelCount.text = NumberFormatter.Currency(rewardItem.Count);
		}
		Sprite.spriteName = rewardItem.SpriteName;
		Sprite.gameObject.SetActive(true);
	}

	public void Initialize(int moreItems)
	{
		Label.text = GarnetecLocalization.GetFormattedValue("ui.itemsale_more_items", moreItems);
		LabelCount.text = string.Empty;
		Sprite.gameObject.SetActive(false);
	}
}
