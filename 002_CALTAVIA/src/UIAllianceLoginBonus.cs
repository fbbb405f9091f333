/*
 * Shows the alliance login bonus: points toward the next level, the current and next level boxes,
 * and a countdown to the end time. While the alliance has fewer than 5 members, it shows member
 * progress toward 5 instead. Recalculate stores the end time that Update redraws once per second.
 */
using UnityEngine;

public class UIAllianceLoginBonus : MonoBehaviour
{
	public UILabel LabelTimeLeft;
	public UILabel LabelProgress;
	public UISprite IconLeft;
	public UISprite IconRight;
	public UISprite ProgressBar;
	public UISprite IconProgressBar;


	private float NextTick;
	private long TimeEnd;

	void Start()
	{
		NextTick = 0f;
	}

	public void Recalculate(int points, int pointsNext, int levelCurrent, float progress, long timeEnd, int memberCount)
	{
		TimeEnd = timeEnd;

		// Below 5 members, the points display is replaced. For example, 3 members gives "3 / 5", a
		// fill of 0.6, and both icons "transparent", because level 0 maps to the default.
		if(memberCount >= 5)
		{
			LabelProgress.text = string.Format("{0} / {1}", points, pointsNext);
			IconProgressBar.spriteName = "login_ACTIVE_icon";
			ProgressBar.fillAmount = progress;

			IconLeft.spriteName = GetSpriteNameForLevel(levelCurrent);
			// The right icon shows the next level. At level 5, level 6 has no case and falls back
			// to "transparent".
			IconRight.spriteName = GetSpriteNameForLevel(levelCurrent + 1);
		}
		else
		{
			LabelProgress.text = string.Format("{0} / 5", memberCount);
			IconProgressBar.spriteName = "kartell";
			ProgressBar.fillAmount = memberCount / 5f;

			IconLeft.spriteName = GetSpriteNameForLevel(0);
			IconRight.spriteName = GetSpriteNameForLevel(0);
		}
	}

	void Update()
	{
		// NextTick starts at 0, so the first frame updates the label. After that it refreshes at
		// most once per second.
		if(NextTick < Time.time)
		{
			NextTick = Time.time + 1f;
			LabelTimeLeft.text = NumberFormatter.DurationByEndTime(TimeEnd);
		}
	}

	string GetSpriteNameForLevel(int level)
	{
		switch(level)
		{
			case 1: return "box_bronze";
			case 2: return "box_silver";
			case 3: return "box_gold";
			case 4: return "box_platin";
			case 5: return "box_diamond";
		}

		return "transparent";
	}
}
