/*
 * Shows a countdown in a label, refreshed every 0.5 s while the object is enabled. The text comes,
 * in order of priority, from OverrideText, from LocaKey formatted with the remaining time, or from
 * the bare duration. The remaining time comes either from a Source callback giving seconds or from
 * TargetTime as an end time. Each setter clears the other modes before it refreshes.
 */
using DisableLogging;
using UnityEngine;

public class UICountDown : MonoBehaviour
{
	public delegate int RemainingSecondsProvider();

	private long TargetTime;

	public string NegativeValue;

	public string OverrideText;

	public string LocaKey;

	public UILabel Label;

	private RemainingSecondsProvider Source;

	private void OnEnable()
	{
		// Repeats every 0.5 s after a 0.5 s delay, and the direct call fills the label at once.
		InvokeRepeating("UpdateCountdown", 0.5f, 0.5f);
		UpdateCountdown();
	}

	private void OnDisable()
	{
		CancelInvoke("UpdateCountdown");
	}

	private void UpdateCountdown()
	{
		if (!string.IsNullOrEmpty(OverrideText))
		{
			Label.text = OverrideText;
		}
		else if (!string.IsNullOrEmpty(LocaKey))
		{
			// With a LocaKey, NegativeValue is never used, even once the end time has passed.
			if (Source == null)
			{
				Label.text = GarnetecLocalization.GetFormattedValue(LocaKey, NumberFormatter.DurationByEndTime(TargetTime));
			}
			else
			{
				Label.text = GarnetecLocalization.GetFormattedValue(LocaKey, NumberFormatter.Duration(Source(), false, false));
			}
		}
		else if (Source == null)
		{
			// NegativeValue is shown only in plain mode, once the server time is past TargetTime.
			if (TargetTime < GameApi.Instance.GetServerTime())
			{
				Label.text = NegativeValue;
			}
			else
			{
				Label.text = NumberFormatter.DurationByEndTime(TargetTime);
			}
		}
		else
		{
			Label.text = NumberFormatter.Duration(Source(), false, false);
		}
	}

	public void SetSource(RemainingSecondsProvider source)
	{
		OverrideText = string.Empty;
		Source = source;
		TargetTime = 0L;
		UpdateCountdown();
	}

	public void SetOverrideText(string text)
	{
		Source = null;
		TargetTime = 0L;
		OverrideText = text;
		UpdateCountdown();
	}

	public void SetTargetTime(long target)
	{
		OverrideText = string.Empty;
		Source = null;
		TargetTime = target;
		UpdateCountdown();
	}

	public void SetTargetTime(int target)
	{
		OverrideText = string.Empty;
		Source = null;
		// The int overload takes seconds and multiplies by 1000 after widening to long, so large
		// values do not overflow. Example: 90 becomes 90000.
		TargetTime = (long)target * 1000L;
		UpdateCountdown();
	}
}
