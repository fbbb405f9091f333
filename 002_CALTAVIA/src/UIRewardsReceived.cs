/*
 * Fills the rewards-received dialog. It sets a title from the event type and optional arguments,
 * then shows either a single-reward panel or a table with one row per reward, and plays an
 * optional sound. Each reward passes through UIRewardConverter, and rewards it returns null for
 * get no display. Zero or one reward uses the single panel; two or more fill the table.
 */
using System;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIRewardsReceived : MonoBehaviour
{
	public UILabel Title;
	public UITable RewardTable;
	public GameObject RewardPrefab;
	public GameObject SingleContainer;
	public GameObject MultipleContainer;
	public UISprite SingleRewardIcon;
	public UILabel SingleRewardLabel;
	public AudioClip PlaySound;

	public void Initialize(string type, object[] args, RewardData[] rewards)
	{
		// rewards must not be null. An empty array counts as single and shows the no-items text.
		bool single = rewards.Length < 2;
		// For "presentClaimed" with at least four args, args[1] is tried as a localization key,
		// then args[2] as a format string, each filled with args[3] as an integer. For example
		// args [x, null, "Day {0}", 7] gives "Day 7". When both are null the default "reward." +
		// type key is used.
		if ("presentClaimed" == type && args != null && args.Length >= 4)
		{
			if (args[1] != null)
			{
				this.Title.text = GarnetecLocalization.GetFormattedValue((string)args[1], new object[]
				{
					Convert.ToInt32(args[3])
				});
			}
			else if (args[2] != null)
			{
				this.Title.text = string.Format((string)args[2], Convert.ToInt32(args[3]));
			}
			else
			{
				this.Title.text = GarnetecLocalization.GetFormattedValue("reward." + type, new object[0]);
			}
		}
		else
		{
			this.Title.text = GarnetecLocalization.GetFormattedValue("reward." + type, new object[0]);
		}
		// Both containers are set on every call so the layout matches this reward count even when
		// the dialog was shown before.
		this.SingleContainer.SetActive(single);
		this.MultipleContainer.SetActive(!single);
		if (single)
		{
			if (rewards.Length == 0)
			{
				this.InitializeNoItems();
			}
			else
			{
				this.InitializeSingle(type, args, rewards[0]);
			}
		}
		else
		{
			this.InitializeMultiple(type, args, rewards);
		}
		if (this.PlaySound != null)
		{
			NGUITools.PlaySound(this.PlaySound);
		}
	}

	public static string GetRewardDisplayName(RewardData reward)
	{
		RewardItem rewardItem = UIRewardConverter.Convert(reward);
		return rewardItem.LocalizedName(true, false);
	}

	private void InitializeNoItems()
	{
		DisableLogging.Logger.Log("Show reward: no items.");
		this.SingleRewardLabel.text = GarnetecLocalization.GetFormattedValue("ui.reward_no_items", new object[0]);
	}

	private void InitializeSingle(string type, object[] args, RewardData reward)
	{
		DisableLogging.Logger.Log(string.Concat(new object[]
		{
			"Show reward: ",
			type,
			" ",
			reward.Key,
			" ",
			reward.Type,
			" ",
			reward.Value
		}));
		RewardItem rewardItem = UIRewardConverter.Convert(reward);
		if (rewardItem == null)
		{
			return;
		}
		this.SingleRewardIcon.spriteName = rewardItem.SpriteName;
		// Resources use LocalizedName(true, false), except CREDITS, which uses (false, true).
		// Other rewards with a count of 1 or less use (false, true). Larger counts get a prefix,
		// for example count 3 gives "3x " followed by the name.
		if (rewardItem.Reward == RewardType.RESOURCE)
		{
			if (rewardItem.Key == "CREDITS")
			{
				this.SingleRewardLabel.text = rewardItem.LocalizedName(false, true);
			}
			else
			{
				this.SingleRewardLabel.text = rewardItem.LocalizedName(true, false);
			}
		}
		else if (rewardItem.Count <= 1)
		{
			this.SingleRewardLabel.text = rewardItem.LocalizedName(false, true);
		}
		else
		{
			this.SingleRewardLabel.text = string.Format("{0}x {1}", rewardItem.Count, rewardItem.LocalizedName(false, false));
		}
		// Equipment items (keys starting "eq_") take the rarity color; everything else is set to
		// white.
		if (reward.Type == RewardType.ITEM && reward.Key.StartsWith("eq_"))
		{
			this.SingleRewardLabel.color = rewardItem.RarityColor;
		}
		else
		{
			this.SingleRewardLabel.color = Color.white;
		}
	}

	private void InitializeMultiple(string type, object[] args, RewardData[] rewards)
	{
		// The scroll position is reset both before the table is cleared and again after all rows
		// are added.
		UIScrollView componentInChildren = base.GetComponentInChildren<UIScrollView>();
		if (componentInChildren != null)
		{
			componentInChildren.ResetPosition();
		}
		this.RewardTable.ClearContent();
		for (int i = 0; i < rewards.Length; i++)
		{
			RewardData reward = rewards[i];
			DisableLogging.Logger.Log(string.Concat(new object[]
			{
				"Show reward entry: ",
				type,
				" ",
				reward.Key,
				" ",
				reward.Type,
				" ",
				reward.Value
			}));
			RewardItem rewardItem = UIRewardConverter.Convert(reward);
			if (rewardItem == null)
			{
				continue;
			}
			// Each convertible reward adds a row instantiated from RewardPrefab under RewardTable.
			UIRewardWidget widget = this.RewardTable.AddChildPrefab<UIRewardWidget>(this.RewardPrefab);
			widget.Initialize(rewardItem);
			this.SingleRewardIcon.spriteName = reward.Key;
		}
		if (componentInChildren != null)
		{
			componentInChildren.ResetPosition();
		}
	}
}
