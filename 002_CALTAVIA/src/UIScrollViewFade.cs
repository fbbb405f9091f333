/*
 * Swaps scroll view content behind a fade. ChangeContent stores the content callback and plays the
 * alpha tween forward. When that finishes, TweenCompleted runs the callback and plays the tween in
 * reverse; the next finish only resets the flag. Invisible records which half of the fade just
 * ended. Without a tween the callback runs at once.
 */
using UnityEngine;

public class UIScrollViewFade : MonoBehaviour
{
	private TweenAlpha Tween;

	private bool Invisible;

	public OnRequestContent CurrentDelegate;

	private void Awake()
	{
		this.Invisible = false;
		this.Tween = base.GetComponent<TweenAlpha>();
		this.Tween.AddOnFinished(new EventDelegate.Callback(this.TweenCompleted));
	}

	public void ChangeContent(OnRequestContent requestDelegate)
	{
		if (this.Tween != null)
		{
			this.Invisible = false;
			this.CurrentDelegate = requestDelegate;
			this.Tween.PlayForward();
		}
		else
		{
			requestDelegate();
		}
	}

	public void TweenCompleted()
	{
		DisableLogging.Logger.Log("UIScrollViewFade::TweenCompleted");
		// First finish (fade out done): mark invisible, swap content, fade back in. Second finish
		// (fade in done): clear the flag so the next change starts a new cycle.
		if (!this.Invisible)
		{
			DisableLogging.Logger.Log("Call delegate for scrollview");
			this.Invisible = true;
			if (this.CurrentDelegate != null)
			{
				this.CurrentDelegate();
			}
			this.Tween.enabled = false;
			this.Tween.PlayReverse();
		}
		else
		{
			this.Invisible = false;
		}
	}

	public delegate void OnRequestContent();
}
