/*
 * Lets the player withdraw five kinds of blackmailing funds with one slider each, within a shared
 * withdrawal limit. UsedLimit, the slider sum and GameApi.WithdrawLimit together drive the slider
 * group's cap, the limit label and the submit button. GameApi events, OnEnable, a half-second Tick
 * and a finished submission all recompute these through OnBlackmailingWithdrawUpdated and
 * CheckLimits. Sliders must hold at least five entries, since indices 0 to 4 are used directly.
 */
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIAllianceWithdrawFunds : global::UnityEngine.MonoBehaviour
{
	public FFSliderGroupConstraint SliderGroup;
	public UILabeledSlider[] Sliders;

	public UILabel LimitLabel;
	public UILabel ResetLabel;

	public UIButton SubmitButton;

	bool LimitActive = true;

	/// <summary>
	/// Counts the already withdrawn amount only while the reset time WdRst is at or after server
	/// time. Afterwards it counts as 0.
	/// </summary>
	long UsedLimit
	{
		get
		{
			long limit = 0;

			if(GameApi.Instance.Withdraw.WdRst >= GameApi.Instance.GetServerTime())
			{
				limit = GameApi.Instance.Withdraw.WdAmt;
			}

			return limit;
		}
	}

	void Start()
	{
		GameApi.Instance.OnBlackmailingFundsUpdated += OnBlackmailingFundsUpdated;
		GameApi.Instance.OnBlackmailingWithdrawUpdated += OnBlackmailingWithdrawUpdated;
		OnBlackmailingFundsUpdated(GameApi.Instance.BlackmailingFunds);
		OnBlackmailingWithdrawUpdated(0);
		InvokeRepeating("Tick", 0f, 0.5f);
	}

	void OnEnable()
	{
		foreach(UILabeledSlider slider in Sliders)
		{
			slider.SetValue(0);
		}

		OnBlackmailingWithdrawUpdated(0);
		CheckLimits();
	}

	void OnDestroy()
	{
		GameApi.Instance.OnBlackmailingFundsUpdated -= OnBlackmailingFundsUpdated;
		GameApi.Instance.OnBlackmailingWithdrawUpdated -= OnBlackmailingWithdrawUpdated;
	}

	void OnBlackmailingWithdrawUpdated(long t)
	{
		long limit = UsedLimit;

		foreach(UILabeledSlider slider in Sliders)
		{
			limit += slider.GetSliderAbsoluteValue();
		}

		// The cap is the limit minus both the used amount and the current slider values. For
		// example, with a limit of 1000, 300 used and sliders summing 200, TotalCap is 500.
		SliderGroup.TotalCap = GameApi.Instance.WithdrawLimit - limit;

		LimitLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.withdraw_limit", limit, GameApi.Instance.WithdrawLimit);
		CheckLimits();
	}

	void OnBlackmailingFundsUpdated(long[] t)
	{
		for(int i = 4; i >= 0; i--)
		{
			// Fund amounts are cast to int for the slider maximum. SliderValueChanged then
			// reapplies each slider against its new maximum.
			Sliders[i].MaxValue = (int)t[i];
			Sliders[i].SliderValueChanged();
		}
		
		CheckLimits();
	}

	public void CheckLimits()
	{
		bool valid = true;
		long sum = 0;

		for(int i = 4; i >= 0; i--)
		{
			// A slider above its own fund makes the form invalid at once, and the sum stops being
			// counted.
			if(Sliders[i].GetSliderAbsoluteValue() > GameApi.Instance.BlackmailingFunds[i])
			{
				valid = false;
				break;
			}

			sum += Sliders[i].GetSliderAbsoluteValue();
		}

		if(valid)
		{
			valid = sum + UsedLimit <= GameApi.Instance.WithdrawLimit;
		}

		// Submit stays disabled for an empty withdrawal even when the limits hold.
		SubmitButton.isEnabled = valid && sum > 0;
	}

	void Tick()
	{
		long wait = -1;
		
		if(GameApi.Instance.Alliance != null)
		{
			// Without an alliance, wait stays at -1 and the reset label is hidden.
			wait = GameApi.Instance.Withdraw.WdRst - GameApi.Instance.GetServerTime();
		}
		
		if(wait > 0)
		{
			ResetLabel.gameObject.SetActive(true);
			ResetLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.withdraw_reset", (int)(wait / 1000));
		}
		else
		{
			ResetLabel.gameObject.SetActive(false);

			// LimitActive is never set back to true here, so this recompute happens at most once
			// per component. It lets the drop of UsedLimit to 0 show in the cap and label.
			if(LimitActive)
			{
				LimitActive = false;
				OnBlackmailingWithdrawUpdated(0);
			}
		}
	}

	public void Submit()
	{
		// The slider values are sent as ints through WatchRequest. Whether or not it succeeds, the
		// sliders return to 0 and the limits are recomputed.
		UIViewManager.Instance.WatchRequest(GameApi.Instance.BlackmailingWithdraw((int)Sliders[0].GetSliderAbsoluteValue(),
		                                                                          (int)Sliders[1].GetSliderAbsoluteValue(),
		                                                                          (int)Sliders[2].GetSliderAbsoluteValue(),
		                                                                          (int)Sliders[3].GetSliderAbsoluteValue(),
		                                                                          (int)Sliders[4].GetSliderAbsoluteValue()), null).OnFinished += delegate(bool success)
		{
			foreach(UILabeledSlider slider in Sliders)
			{
				slider.SetValue(0);
			}
			
			OnBlackmailingWithdrawUpdated(0);
		};
	}
}
