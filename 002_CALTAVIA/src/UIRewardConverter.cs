/*
 * Turns server reward data into what the reward screens display. The ResourceType overload returns
 * finished localized text as Key and a sprite name as Value. The RewardData overload returns a
 * RewardItem carrying the key, a localization key, the reward type, a sprite name and the count.
 * It picks these first by reward type and then by the reward's string key. UIRewardsReceived and
 * UIRewardWidget read that item's Key, Reward, SpriteName and Count, so those fields must match
 * what they test for.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;

public static class UIRewardConverter
{
	/// <summary>
	/// Each listed resource type has its own localization key formatted with count. Most sprite
	/// names repeat the type name, but TYPE_XP maps to "HeroXp", CREDITS to "gold", COINS to
	/// "loyalty2" and LOYALTY to "loyalty1".
	/// </summary>
	public static KeyValuePair<string,string> Convert(ResourceType type, int count)
	{
		if (type == ResourceType.TYPE_1)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_1", count), "TYPE_1");
		}
		if (type == ResourceType.TYPE_2)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_2", count), "TYPE_2");
		}
		if (type == ResourceType.TYPE_3)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_3", count), "TYPE_3");
		}
		if (type == ResourceType.TYPE_4)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_4", count), "TYPE_4");
		}
		if (type == ResourceType.TYPE_5)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_5", count), "TYPE_5");
		}
		if (type == ResourceType.TYPE_XP)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_XP", count), "HeroXp");
		}
		if (type == ResourceType.CREDITS)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_gold", count), "gold");
		}
		if (type == ResourceType.COINS)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_COINS", count), "loyalty2");
		}
		if (type == ResourceType.LOYALTY)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_LOYALTY", count), "loyalty1");
		}
		if (type == ResourceType.TYPE_EQ)
		{
			return new KeyValuePair<string, string>(GarnetecLocalization.GetFormattedValue("item.resourcePackage_eqPoints", count), "TYPE_EQ");
		}
		// An unlisted type gets unlocalized text built from the count and the type's name, for
		// example count 5 and a type named X gives "5->X". Its sprite name is empty.
		return new KeyValuePair<string, string>(count.ToString() + "->" + type.ToString(), string.Empty);
	}


	public static KeyValuePair<string,string> Convert(string rawKey, int count)
	{
		return new KeyValuePair<string, string>("unknown", string.Empty);
	}

	/// <summary>
	/// Returns null when no type and key combination matches, after logging the key, type and value
	/// as a warning, so callers must check for null.
	/// </summary>
	public static RewardItem Convert(CALTAVIA.Network.Objects.RewardData reward)
	{
		RewardItem rewardItem = null;
		// ITEM rewards take their definition from the item lookup by key. Every other type is
		// built from the key, a localization key, the type, a sprite name and reward.Value as the
		// count.
		if (reward.Type == CALTAVIA.Network.Objects.RewardType.ITEM)
		{
			ItemDefinition definition = GameMetaData.FindItem(reward.Key);
			rewardItem = new RewardItem(definition, reward.Value);
		}
		else if (reward.Type == CALTAVIA.Network.Objects.RewardType.ALLIANCE_GIFT)
		{
			// Keys "1" to "5" pick a box sprite, for example "3" gives "box_gold" with
			// localization key "reward.allianceGift_3". Any other key still builds an item, but
			// with an empty sprite name.
			string text = string.Empty;
			if (reward.Key == "1")
			{
				text = "box_bronze";
			}
			else if (reward.Key == "2")
			{
				text = "box_silver";
			}
			else if (reward.Key == "3")
			{
				text = "box_gold";
			}
			else if (reward.Key == "4")
			{
				text = "box_platin";
			}
			else if (reward.Key == "5")
			{
				text = "box_diamond";
			}
			rewardItem = new RewardItem(reward.Key, "reward.allianceGift_" + reward.Key, reward.Type, text, reward.Value);
		}
		else if (reward.Type == CALTAVIA.Network.Objects.RewardType.CASINO_UNLOCK)
		{
			// CASINO_UNLOCK uses the same localization key and sprite for every key, so it always
			// produces an item.
			rewardItem = new RewardItem(reward.Key, "ui.highstakes_key", reward.Type, "key", reward.Value);
		}
		else if (reward.Type == CALTAVIA.Network.Objects.RewardType.RESOURCE)
		{
			// Keys are compared as exact, case-sensitive strings, and an unmatched RESOURCE key
			// such as "LOYALTY" leaves rewardItem null. Here "COINS" uses sprite "CasinoChips" and
			// "item.resourcePackage_coins", while the MISC "COINS" branch uses "loyalty2", so the
			// reward type decides how the same key looks.
			if (reward.Key == "TYPE_1")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_TYPE_1", reward.Type, "TYPE_1", reward.Value);
			}
			else if (reward.Key == "TYPE_2")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_TYPE_2", reward.Type, "TYPE_2", reward.Value);
			}
			else if (reward.Key == "TYPE_3")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_TYPE_3", reward.Type, "TYPE_3", reward.Value);
			}
			else if (reward.Key == "TYPE_4")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_TYPE_4", reward.Type, "TYPE_4", reward.Value);
			}
			else if (reward.Key == "TYPE_5")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_TYPE_5", reward.Type, "TYPE_5", reward.Value);
			}
			else if (reward.Key == "TYPE_XP")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_TYPE_XP", reward.Type, "HeroXp", reward.Value);
			}
			else if (reward.Key == "CREDITS")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_gold", reward.Type, "gold", reward.Value);
			}
			else if (reward.Key == "COINS")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_coins", reward.Type, "CasinoChips", reward.Value);
			}
			else if (reward.Key == "TYPE_EQ")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_eqPoints", reward.Type, "TYPE_EQ", reward.Value);
				
			}
		}
		else if (reward.Type == CALTAVIA.Network.Objects.RewardType.MISC)
		{
			// Only "GIFT_POINTS", "LOYALTY" and "COINS" are handled under MISC; any other MISC key
			// reaches the null warning below.
			if (reward.Key == "GIFT_POINTS")
			{
				rewardItem = new RewardItem(reward.Key, "ui.resourcePackage_gift_points", reward.Type, "alliance_gift_points", reward.Value);
			}
			else if (reward.Key == "LOYALTY")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_LOYALTY", reward.Type, "loyalty1", reward.Value);
			}
			else if (reward.Key == "COINS")
			{
				rewardItem = new RewardItem(reward.Key, "item.resourcePackage_COINS", reward.Type, "loyalty2", reward.Value);
			}
		}
		// The ITEM, ALLIANCE_GIFT and CASINO_UNLOCK branches always construct an item, so the
		// warning only fires for unmatched RESOURCE or MISC keys or for other reward types.
		if (rewardItem == null)
		{
			DisableLogging.Logger.LogWarning("NO MATCH FOR REWARD: " + reward.Key + ", " + reward.Type.ToString() + ", " + reward.Value.ToString());
		}
		return rewardItem;
	}
}
