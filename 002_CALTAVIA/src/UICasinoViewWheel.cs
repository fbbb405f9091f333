/*
 * Runs a casino wheel of fortune: a spin plays a placeholder animation until the server reports
 * where the wheel landed, then turns the wheel to that slot and shows the prize. Spin sets
 * Running, clears ResultIndex to -1 and starts the FakeSpin coroutine. FakeSpin polls until a
 * GameApi callback fills in ResultIndex and ResultQty, then maps them to wheel targets and waits
 * for the wheel to stop. HandleOnRewardsReceived stores the reward that DisplayReward shows at the
 * end. Update rebuilds the button and price state every frame from Running, the chip balance and
 * the free-spin timers.
 */
using System.Collections;
using DisableLogging;
using CALTAVIA.Network.Objects;
using UnityEngine;
using Logger = DisableLogging.Logger;

public class UICasinoViewWheel : MonoBehaviour
{
	public UIWheelOfFortuneController WheelController;

	public UISprite RewardIcon;

	public UILabel RewardLabel;

	public UIButton SpinButton;

	public UIButton HighstakesButton;

	public UILabel SpinButtonLabel;

	public UITweenGroup RewardTween;

	public GameObject GetMoreObject;

	public UIView SelectBoxModal;

	public UILabel HighstakesButtonLabel;

	public UILabel ChipPriceLabel;

	public UICasinoReward RewardDisplay;

	public UITweenGroup ToggleHighStakesTween;

	/// <summary>
	/// True from Spin until FakeSpin ends, the request fails or the view hides; Update and
	/// OnCasinoRewards both check it.
	/// </summary>
	private bool Running;

	/// <summary>
	/// A value of -1 means the slot is not known yet, and FakeSpin keeps polling while it stays -1.
	/// </summary>
	private int ResultIndex;

	private int ResultQty;

	private object[] NextRewardArgs;

	private CALTAVIA.Network.Objects.RewardData[] NextRewardRewards;

	/// <summary>
	/// Static, so every instance shares the mode and it outlives the view that set it.
	/// </summary>
	public static bool HighstakesOn = false;

	/// <summary>
	/// Spin price in chips: 50000 in high stakes mode, otherwise 5000.
	/// </summary>
	private int CurrentCost
	{
		get
		{
			return HighstakesOn ? 50000 : 5000;
		}
	}

	private void Start()
	{
		Running = false;
		// Each handler added here is removed in OnDestroy, so the GameApi singleton keeps no
		// reference to a destroyed view.
		GameApi.Instance.OnCasinoRewards += OnCasinoRewards;
		GameApi.Instance.OnCasinoBoxUpdated += OnCasinoBoxUpdated;
		GameApi.Instance.OnRewardsReceived += HandleOnRewardsReceived;
		HighstakesButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.casino_highstakes_on");
	}

	private void OnDestroy()
	{
		GameApi.Instance.OnCasinoRewards -= OnCasinoRewards;
		GameApi.Instance.OnCasinoBoxUpdated -= OnCasinoBoxUpdated;
		GameApi.Instance.OnRewardsReceived -= HandleOnRewardsReceived;
	}

	private void HandleOnRewardsReceived(string type, object[] args, RewardData[] rewards)
	{
		// Only "casinoItem" rewards are kept; DisplayReward reads NextRewardRewards after the
		// wheel stops and then clears it.
		if (type == "casinoItem")
		{
			NextRewardArgs = args;
			NextRewardRewards = rewards;
		}
	}

	private void ShowCasinoBoxModal()
	{
		if (GameApi.Instance.CasinoBox != null)
		{
			SelectBoxModal.Show(false);
		}
	}

	private void OnViewHide()
	{
		// Hiding in mid-spin stops FakeSpin and the blink loop, halts the wheel at once and asks
		// the view manager for a delayed reward check.
		if (Running)
		{
			Running = false;
			SpinButton.isEnabled = true;
			HighstakesButton.isEnabled = true;
			StopAllCoroutines();
			WheelController.Wheel.ForceStop();
			UIViewManager.Instance.DelayedCasinoRewardCheck();
		}
	}

	private void OnViewShow()
	{
		// Stopping by name only works because BlinkRewardAnimation is always started through the
		// string overload of StartCoroutine.
		StopCoroutine("BlinkRewardAnimation");
		UIViewManager.Instance.DelayedCasinoRewardCheck();
		if (GameApi.Instance.CasinoBox != null)
		{
			Logger.LogWarning("CASINOBOX IS NOT NULL!");
			ShowCasinoBoxModal();
		}
	}

	private void OnCasinoBoxUpdated(CasinoBox box)
	{
		// This sets ResultIndex whether or not a spin is running, so it can also release
		// FakeSpin's wait.
		if (box != null)
		{
			ResultIndex = box.Index;
		}
	}

	private void OnCasinoRewards(int slotIndex, int rewardIndex, RewardData[] rewards)
	{
		// Results that arrive when no spin is running are ignored. ResultQty ends as the Value of
		// the last reward in the array, or 0 if the array is empty, and setting ResultIndex last
		// lets FakeSpin go on.
		if (Running)
		{
			 ResultQty = 0;
			foreach (RewardData data in rewards)
			{
				ResultQty = data.Value;
			}
			ResultIndex = slotIndex;
		}
	}

	private void Update()
	{
		// A spin is free once the timer for the current mode reaches zero or less.
		bool freeRun = ((!HighstakesOn) ? GameApi.Instance.NextFreeSpinSeconds : GameApi.Instance.NextFreeSpinHighStakesSeconds) <= 0;
		// These flags are reassigned every frame, so the enable and disable calls in Spin and
		// FakeSpin only last until the next Update. Example: 3000 chips in normal mode with no
		// free spin gives 5000 > 3000, so "get more" shows, Spin is disabled and the high stakes
		// button stays enabled so the mode can still be changed.
		if (Running)
		{
			GetMoreObject.SetActive(false);
			SpinButton.isEnabled = false;
			HighstakesButton.isEnabled = false;
		}
		else if (CurrentCost <= GameApi.Instance.Chips || freeRun)
		{
			GetMoreObject.SetActive(false);
			SpinButton.isEnabled = true;
			HighstakesButton.isEnabled = true;
		}
		else
		{
			GetMoreObject.SetActive(true);
			SpinButton.isEnabled = false;
			HighstakesButton.isEnabled = true;
		}
		// The label shows the price of the next spin: "0" when it is free, otherwise the cost of
		// the current mode.
		if (freeRun)
		{
			ChipPriceLabel.text = "0";
		}
		else if (HighstakesOn)
		{
			ChipPriceLabel.text = "50k";
		}
		else
		{
			ChipPriceLabel.text = "5k";
		}
	}

	public void TurnHighstakesOn()
	{
		// Does nothing unless high stakes is unlocked and not already on. The wheel visual, the
		// flag, the tween and the label change together.
		if (GameApi.Instance.HighStakesUnlocked && !HighstakesOn)
		{
			WheelController.SetHighstakesVisual(true);
			HighstakesOn = true;
			ToggleHighStakesTween.PlayForward();
			HighstakesButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.casino_highstakes_off");
		}
	}

	public void TurnHighstakesOff()
	{
		if (HighstakesOn)
		{
			WheelController.SetHighstakesVisual(false);
			HighstakesOn = false;
			ToggleHighStakesTween.PlayReverse();
			HighstakesButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.casino_highstakes_on");
		}
	}

	public void ToggleHighstakes()
	{
		// When high stakes is locked, a confirmation dialog appears, and accepting it opens the
		// premium store.
		if (GameApi.Instance.HighStakesUnlocked)
		{
			if (!HighstakesOn)
			{
				TurnHighstakesOn();
			}
			else
			{
				TurnHighstakesOff();
			}
		}
		else
		{
			UIViewManager.Instance.ShowModalConfirmation("ui.highstakes_locked_title", "ui.highstakes_locked_body", delegate(bool success)
			{
				if (success)
				{
					UIViewManager.Instance.PremiumStore.Show(false);
				}
			}, true);
		}
	}

	public void Spin()
	{
		// A tap while the wheel is still turning is ignored.
		if (!WheelController.Wheel.IsSpinning)
		{
			RewardDisplay.Close();
			Running = true;
			SpinButton.isEnabled = false;
			HighstakesButton.isEnabled = false;
			ResultIndex = -1;
			// FakeSpin is started by name so the failure handler below can stop it with
			// StopCoroutine(string).
			StartCoroutine("FakeSpin");
			GameApi.Instance.PlayCasino(HighstakesOn).watch().OnFinished += delegate(bool success)
			{
				// If the request fails, the spin is abandoned and Update re-enables the buttons on
				// the next frame.
				if (!success)
				{
					Running = false;
					StopCoroutine("FakeSpin");
				}
			};
		}
	}

	public WheelSlotsPrimary GetPrimaryTargetForIdx(int idx)
	{
	    // Maps a server slot index 0..15 to the wheel's primary segment, with several indices
	    // sharing a segment. Example: 11 gives Letter, while 3 gives Credits. Any other index
	    // gives Ammo.
	    switch (idx)
	    {
	        case 0:
	            return WheelSlotsPrimary.Documents;
            case 1:
                return WheelSlotsPrimary.Ammo;
	        case 2:
	            return WheelSlotsPrimary.Cache;
	        case 3:
	            return WheelSlotsPrimary.Credits;
            case 4:
                return WheelSlotsPrimary.Cash;
	        case 5:
	            return WheelSlotsPrimary.Boost;
	        case 6:
	            return WheelSlotsPrimary.Cache;
	        case 7:
	            return WheelSlotsPrimary.Drugs;
            case 8:
                return WheelSlotsPrimary.Documents;
            case 9:
                return WheelSlotsPrimary.Ammo;
	        case 10:
	            return WheelSlotsPrimary.Cache;
	        case 11:
	            return WheelSlotsPrimary.Letter;
	        case 12:
	            return WheelSlotsPrimary.Cash;
	        case 13:
	            return WheelSlotsPrimary.Boost;
	        case 14:
	            return WheelSlotsPrimary.Cache;
	        case 15:
	            return WheelSlotsPrimary.Drugs;
            default:
	            return WheelSlotsPrimary.Ammo;
	    }
	}

    public WheelSlotsSecondary GetSecondaryTargetForIdx(int qty)
    {
        // Both 1 and 10 give Multiplier1, 2 and 20 give Multiplier2, and 3 and 30 give
        // Multiplier3. Every other quantity, including 0, gives Multiplier1.
        switch (qty)
        {
            case 1:
                return WheelSlotsSecondary.Multiplier1;
            case 2:
                return WheelSlotsSecondary.Multiplier2;
            case 3:
                return WheelSlotsSecondary.Multiplier3;
            case 10:
                return WheelSlotsSecondary.Multiplier1;
            case 20:
                return WheelSlotsSecondary.Multiplier2;
            case 30:
                return WheelSlotsSecondary.Multiplier3;
        }
        return WheelSlotsSecondary.Multiplier1;
    }


	private void ResultReceived(int index)
	{
	}

	private IEnumerator FakeSpin()
	{
		// Polls every 0.1 s until OnCasinoRewards or OnCasinoBoxUpdated supplies a slot.
		while (ResultIndex == -1)
		{
			yield return new WaitForSeconds(0.1f);
		}
		Logger.Log("Result known, goto: " + ResultIndex);
		WheelController.TargetPrimary = GetPrimaryTargetForIdx(ResultIndex);
	    // Cache and Letter segments get quantity 0, which maps to Multiplier1, in place of the
	    // reported quantity.
	    if ((WheelController.TargetPrimary != WheelSlotsPrimary.Cache) && (WheelController.TargetPrimary != WheelSlotsPrimary.Letter))
	    {
	        WheelController.TargetSecondary = GetSecondaryTargetForIdx(ResultQty);
	    }
	    else
	    {
            WheelController.TargetSecondary = GetSecondaryTargetForIdx(0); 
        }
		WheelController.Execute();
		// Waits frame by frame until the wheel has finished turning before it shows the result.
		while (WheelController.Wheel.IsSpinning)
		{
			yield return null;
		}
		Logger.Log("Done spinning.");
		// The reward appears only if a "casinoItem" reward came in during the spin.
		if (NextRewardRewards != null)
		{
			DisplayReward();
		}
		if (GameApi.Instance.CasinoBox != null)
		{
			ShowCasinoBoxModal();
		}
		Running = false;
		SpinButton.isEnabled = true;
		HighstakesButton.isEnabled = true;
		Logger.Log("Cleaning.");
	}

	private IEnumerator BlinkRewardAnimation()
	{
		// Runs until stopped, re-blinking the winning primary and secondary lights every 1.1 s
		// while the wheel is at rest.
		while (true)
		{
			if (!WheelController.Wheel.IsSpinning)
			{
				WheelController.Wheel.BlinkLight((int)WheelController.TargetPrimary, true);
				WheelController.Wheel.BlinkLight((int)WheelController.TargetSecondary, false);
			}
			yield return new WaitForSeconds(1.1f);
		}
	}

	private void DisplayReward()
	{
		// Restarting rather than just starting keeps only one blink loop running.
		StopCoroutine("BlinkRewardAnimation");
		StartCoroutine("BlinkRewardAnimation");
		WheelController.Wheel.PlayRewardSound((int)WheelController.TargetSecondary);
		RewardDisplay.DisplayReward(NextRewardRewards[0]);
		// Clearing the reward keeps it from being shown again after a later spin.
		NextRewardRewards = null;
	}
}
