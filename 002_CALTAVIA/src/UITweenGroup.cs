using UnityEngine;

public class UITweenGroup : MonoBehaviour
{
	public UITweener[] Tweens;
	/// <summary>
	/// Counts the tweens still running; each finish callback lowers it by one, and zero means the
	/// group is done.
	/// </summary>
	public int ActiveTweens = 0;

	public bool EndState = false;
	public bool TweenFinished = false;

	public delegate void OnTweensStartedHandler();
	public delegate void OnTweensFinishedHandler();
	public event OnTweensStartedHandler OnTweensStarted;
	public event OnTweensFinishedHandler OnTweensFinished;

	public bool IsRunning
	{
		get {
			return ActiveTweens > 0;
		}
	}

	void Awake()
	{
		// Register to all tweeners that will be used
		EndState = false;
		// Rewinds all tweens and clears the counter before the finish callbacks are added.
		Reset ();

		ResetActiveTweens();
		foreach (var tweener in Tweens)
		{
			tweener.AddOnFinished (OnTweenFinished);		
		}		
	}

	/// <summary>
	/// Restores the active tweens to 0 (none)
	/// </summary>
	private void ResetActiveTweens()
	{
		ActiveTweens = 0;
	}

	/// <summary>
	/// Shortcut to toggle the complete tween group to an inverse state
	/// </summary>
	public void Toggle()
	{
		if (EndState) {
			PlayReverse();
		} else {
			Play ();
		}
	}

	/// <summary>
	/// Play all underlying tweens
	/// </summary>
	public void PlayForward()
	{
		Play ();
	}

	/// <summary>
	/// play all underlying tweens.
	/// </summary>
	public void Play()
	{
		TweenFinished = false;

		ResetActiveTweens();
		foreach (var tweener in Tweens)
		{
			tweener.PlayForward();
			// Counts one tween per PlayForward so the last finish callback brings the count back
			// to zero.
			ActiveTweens++;
		}

		if (OnTweensStarted != null)
			OnTweensStarted();

		EndState = true;
	}

	/// <summary>
	/// Play the underlying group in reverse
	/// </summary>
	public void PlayReverse()
	{
		TweenFinished = false;

		ResetActiveTweens();
		if (Tweens.Length > 0)
		{
			foreach (var tweener in Tweens)
			{
				tweener.PlayReverse();
				ActiveTweens++;
			}
		}
		else
		{
			// Send a message when no tweens are included
			if (OnTweensFinished != null) OnTweensFinished();
		}
		EndState = false;
	}

	/// <summary>
	/// Reset all underlying elements to the start point
	/// </summary>
	public void Reset()
	{
		ResetActiveTweens();
		foreach (var tweener in Tweens)
		{
			tweener.ResetToBeginning();
		}
	}

	/// <summary>
	/// Counts the finished active routines.
	/// Resets the "Finished" to enable external watchers to query the state
	/// </summary>
	private void OnTweenFinished()
	{
		// A finish after a Reset can drive this below zero, and then the zero check does not fire
		// again.
		ActiveTweens--;

		// If all complete
		if (ActiveTweens == 0)
		{
			TweenFinished = true;
			if (OnTweensFinished != null) OnTweensFinished();
		}
	}

		
}
