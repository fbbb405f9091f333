/*
 * Fills one event task row with the task text from its localization key and the points it awards.
 * The icon is chosen by the event key. A null key, or one not listed, leaves the sprite as the
 * prefab set it. UIEventOverview creates one row per entry in the event's Actions.
 */
using UnityEngine;

public class UIEventTaskEntry : MonoBehaviour
{
	public UILabel LabelTask;

	public UILabel LabelPoints;

	public UISprite IconSprite;

	public void Initialize(string taskKey, int rewardPoints, string rawKey)
	{
		LabelTask.text = GarnetecLocalization.GetFormattedValue(taskKey);
		LabelPoints.text = GarnetecLocalization.GetFormattedValue("ui.event_points", rewardPoints);
		if (rawKey == null)
		{
			return;
		}
		switch (rawKey)
		{
		case "power_1":
		case "power_2":
			IconSprite.spriteName = "Power";
			break;
		case "traps_1":
		case "traps_2":
			IconSprite.spriteName = "recruit_traps";
			break;
		case "units_1":
		case "units_alliance":
			IconSprite.spriteName = "recruit_units";
			break;
		case "war_1":
		case "war_alliance":
			IconSprite.spriteName = "action_attack";
			break;
		case "pve_1":
			IconSprite.spriteName = "action_harvest";
			break;
		case "casino_1":
		case "casino_alliance":
			IconSprite.spriteName = "CasinoChips";
			break;
		}
	}
}
