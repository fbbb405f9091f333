/*
 * Lowers the target frame rate to MinFps after PowersaveThresholdSeconds without touch or
 * mouse-click input, and restores MaxFps once input arrives.
 */
using UnityEngine;

public class DynamicFps : MonoBehaviour {

	public float PowersaveThresholdSeconds;
	public int MaxFps;
	public int MinFps;

	private float NextPowersave;

	void Update()
	{
		if (Input.touches.Length > 0 || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			// Each input pushes the deadline forward, e.g. threshold 5 and a click at t=10 keep
			// MaxFps until t=15.
			NextPowersave = Time.time + PowersaveThresholdSeconds;
		}

		// Comparing against MinFps first means targetFrameRate is assigned only when the mode
		// actually changes, not every frame.
		if (MinFps != Application.targetFrameRate && NextPowersave < Time.time)
		{
			Application.targetFrameRate = MinFps;
		} else if (MinFps == Application.targetFrameRate && NextPowersave > Time.time) {
			Application.targetFrameRate = MaxFps;
		}
	}
}
