/*
 * Shows queued mission-complete messages one at a time. Each one gives haptic feedback, plays a
 * sound when the sound setting allows it, and plays a tween in and out.
 */
using System.Collections;
using System.Collections.Generic;
using TapticPlugin;
using UnityEngine;

public class UIMissionCompleteAnimator : MonoBehaviour
{
	#region Inspector Configuration

	public AudioSource Audio;
	/// <summary>
	/// Set in Awake, so other code can reach the last created animator.
	/// </summary>
	public static UIMissionCompleteAnimator Instance;
	public UILabel Label;


	public UITweenGroup Tweens;

	private Queue<string> AnimationQueue;
	private float NextMessageAt;

	#endregion

	#region Inspector Events

	void Awake()
	{
		UIMissionCompleteAnimator.Instance = this;
	}

	void Start()
	{
		// The queue exists only from Start onward.
		AnimationQueue = new Queue<string>();
	}

	void Update()
	{
		if (AnimationQueue.Count > 0 && NextMessageAt < Time.time)
		{
			var message = AnimationQueue.Dequeue();
			StartCoroutine(ShowMessage(message));
			// This pushes the next message 30 seconds away while one is showing. ShowMessage
			// resets it when it ends, so messages actually follow each other about 3 seconds apart
			// (0.7 + 1.6 + 0.7).
			NextMessageAt = Time.time + 30;
		}
	}

	#endregion

	#region Public Methods

	public void AddMessage(string message)
	{
		AnimationQueue.Enqueue(message);
	}

	#endregion

	#region Private Methods

	IEnumerator ShowMessage(string item)
	{
        TapticManager.Impact(ImpactFeedback.Light);
        Label.text = item;
		// The stored "sound_on" value defaults to 1, so the sound plays unless the setting was
		// saved as another value.
		if (ClientPlatform.StorageGet("sound_on", 1) == 1)
			Audio.Play();
		Tweens.Play();

		yield return new WaitForSeconds(0.7f);
		yield return new WaitForSeconds(1.6f);

		Tweens.PlayReverse();

		yield return new WaitForSeconds(0.7f);

		NextMessageAt = Time.time;
	}

	#endregion
}
