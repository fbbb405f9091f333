/*
 * Each frame, mirrors two static UIView flags: one zeroes the widget's alpha, the other plays the
 * tween forward or in reverse. Each branch acts only when the state differs, so nothing restarts
 * every frame.
 */
using UnityEngine;

public class UIGoldWidgetAnimation : MonoBehaviour
{
	public UITweenGroup Tween;
	private UIWidget Widget;

	private void Start()
	{
		Widget = GetComponent<UIWidget>();
	}

	private void Update()
	{
		if (UIView.DoHideGoldWidget && (Widget.alpha != 0f))
		{
			Widget.alpha = 0f;
		}
		else if (!UIView.DoHideGoldWidget && (Widget.alpha == 0f))
		{
			Widget.alpha = 1f;
		}

		if (UIView.MoveGoldWidget && !Tween.EndState)
		{
			Tween.Play();
		}
		else if (!UIView.MoveGoldWidget && Tween.EndState)
		{
			Tween.PlayReverse();
		}
	}
}
