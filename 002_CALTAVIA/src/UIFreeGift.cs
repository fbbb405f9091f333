/*
 * Drives a free-gift button that checks GameApi once a second. It shows a countdown while a
 * regular gift is pending, and an animated claim prompt when a gift is ready or special presents
 * are waiting.
 */
using UnityEngine;

public class UIFreeGift : MonoBehaviour
{
	public UILabel TimeLabel;
	public UITweener TweenActive;
	public UISprite IconSprite;
	public string SpriteNameDefault;
	public string SpriteNameSpecial;
	public UIView NotReadyModal;

	private void Start()
	{
		// The first tick comes after 0.5 seconds, then one follows every second.
		InvokeRepeating("OnTick", 0.5f, 1f);
	}

	private void OnTick()
	{
		// Waiting state: the timer is still running and there are no special presents. The tween
		// is stopped and rewound, so the icon rests in its starting pose.
		if ((GameApi.Instance.NextPresentSeconds > 0) && (GameApi.Instance.SpecialPresents == 0))
		{
			if (TweenActive.enabled)
			{
				TweenActive.enabled = false;
				TweenActive.ResetToBeginning();
			}

			TimeLabel.text = NumberFormatter.Duration(GameApi.Instance.NextPresentSeconds, false, false);
			IconSprite.spriteName = SpriteNameDefault;
		}
		else
		{
			if (!TweenActive.enabled)
			{
				TweenActive.PlayForward();
			}

			if (GameApi.Instance.SpecialPresents > 0)
			{
				IconSprite.spriteName = SpriteNameSpecial;
				TimeLabel.text = GarnetecLocalization.GetFormattedValue("ui.claim_gift_special");
			}
			else
			{
				IconSprite.spriteName = SpriteNameDefault;
				TimeLabel.text = GarnetecLocalization.GetFormattedValue("ui.claim_gift");
			}
		}
	}

	public void ClickClaim()
	{
		// This test is the exact opposite of the waiting test in OnTick. A click therefore claims
		// whenever the button shows a claim prompt, and opens NotReadyModal otherwise.
		if ((GameApi.Instance.NextPresentSeconds <= 0) || (GameApi.Instance.SpecialPresents > 0))
		{
			GameApi.Instance.ClaimPresent(null);
		}
		else
		{
			NotReadyModal.Show(false);
		}
	}
}
