/*
 * Runs a casino wheel. Spin asks GameApi to play and starts a coroutine that steps a highlight
 * around the Fields ring until a result index arrives through OnCasinoRewards or
 * OnCasinoBoxUpdated. The coroutine then slows to a stop on that field and blinks it. Rewards
 * captured by HandleOnRewardsReceived are shown only once the wheel stops, and a pending casino
 * box then opens its modal. Update sets the spin and stakes buttons every frame from Running, the
 * chip balance and the free-spin timers. HighstakesOn is static, so every instance shares the
 * stakes mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

using Logger = DisableLogging.Logger;

public class UICasinoView : MonoBehaviour
{
	public UICasinoWinField[] Fields;
	/// <summary>
	/// Steps taken after the result is known before the slowdown begins. CurrentMoved counts them.
	/// </summary>
	public int MinimumMoves;

	public int CurrentMoved;

	public UISprite RewardIcon;
	public UILabel RewardLabel;

	public UIButton SpinButton;
    public UIButton HighstakesButton;
	public UILabel SpinButtonLabel;

	/// <summary>
	/// Number of blinks on the winning field before the blinking ends.
	/// </summary>
	public int MaximumWinnerBlink;

	public UITweenGroup RewardTween;

	private bool Running;

	private int CurrentFieldIndex;
	/// <summary>
	/// Field the wheel must stop on. A value of -1 means the result is not yet known and keeps the
	/// coroutine idling.
	/// </summary>
	private int ResultIndex;

	private int CurrentWinnerBlink;

	public GameObject GetMoreObject;

    public UIView SelectBoxModal;

    public UILabel HighstakesButtonLabel;

    /// <summary>
    /// Chip cost of one spin. Update compares it with the chip balance.
    /// </summary>
    private int CurrentCost {
        get {
            if (HighstakesOn)
                return 50000;
            return 5000;
        }
    }

    public UILabel ChipPriceLabel;

    public UICasinoReward RewardDisplay;

    public UITweenGroup ToggleHighStakesTween;

    public static bool HighstakesOn = false;
    
	void Start ()
	{
		Running = false;
		GameApi.Instance.OnCasinoRewards += OnCasinoRewards;
        GameApi.Instance.OnCasinoBoxUpdated += OnCasinoBoxUpdated;
        GameApi.Instance.OnRewardsReceived += HandleOnRewardsReceived;

        HighstakesButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.casino_highstakes_on");
    }

	void OnDestroy() {
        GameApi.Instance.OnCasinoRewards -= OnCasinoRewards;
        GameApi.Instance.OnCasinoBoxUpdated -= OnCasinoBoxUpdated;
        GameApi.Instance.OnRewardsReceived -= HandleOnRewardsReceived;
    }

    /// <summary>
    /// Rewards from the latest casinoItem event, held until the wheel stops and then cleared by
    /// DisplayReward.
    /// </summary>
    private CALTAVIA.Network.Objects.RewardData[] NextRewardRewards;
    private object[] NextRewardArgs;
    void HandleOnRewardsReceived (string type, object[] args, CALTAVIA.Network.Objects.RewardData[] rewards)
    {
        if(type == "casinoItem") {
            NextRewardArgs = args;
            NextRewardRewards = rewards;
        }

        if(type == "casinoBox") {
            
        }
    }

    void ShowCasinoBoxModal() {
        if(GameApi.Instance.CasinoBox != null) {
            SelectBoxModal.Show(false);
        }
    }

    void OnViewHide() {
        // Hiding the view mid-spin clears Running and re-enables the buttons, then defers to the
        // view manager's reward check.
        if(Running) {
            Running = false;
            SpinButton.isEnabled = true;
            HighstakesButton.isEnabled = true;

            UIViewManager.Instance.DelayedCasinoRewardCheck();
        }
    }

    void OnViewShow() {
        UIViewManager.Instance.DelayedCasinoRewardCheck();

        if (GameApi.Instance.CasinoBox != null) {
            Logger.LogWarning("CASINOBOX IS NOT NULL!");
            ShowCasinoBoxModal();
        }
    }

    void OnCasinoBoxUpdated(CasinoBox box) {
        if(box != null) {
            ResultIndex = box.Index;
        }
    }

	void OnCasinoRewards (int slotIndex, int rewardIndex, RewardData[] rewards)
	{
		// Results are accepted only while a spin runs, so a late event after a failure or a hide
		// does not change the target.
		if (Running) {
            ResultIndex = slotIndex;
		}

	}

	void Update() {
        // A spin is free when the timer for the current stakes mode is at or below zero. In that
        // case the chip check is skipped and the price shows 0.
        var freeRun = (HighstakesOn ? GameApi.Instance.NextFreeSpinHighStakesSeconds : GameApi.Instance.NextFreeSpinSeconds) <= 0;

        if (Running){
            GetMoreObject.SetActive(false);
			SpinButton.isEnabled = false;
			HighstakesButton.isEnabled = false;
		} else {
            // When chips are short, spinning is disabled but the stakes toggle stays enabled.
            if (CurrentCost > GameApi.Instance.Chips && !freeRun) {
                GetMoreObject.SetActive(true);
                SpinButton.isEnabled = false;
                HighstakesButton.isEnabled = true;
            } else {
				GetMoreObject.SetActive(false);
				SpinButton.isEnabled = true;
				HighstakesButton.isEnabled = true;
			}
		}

        if(freeRun) { // free
            ChipPriceLabel.text = "0";
        }else if(HighstakesOn) {
            ChipPriceLabel.text = "50k";
        } else {
            ChipPriceLabel.text = "5k";
        }
	}

    public void TurnHighstakesOn() {
        
        // Does nothing when high stakes are locked or already on. The fields are recoloured and
        // the toggle tween plays forward.
        if(GameApi.Instance.HighStakesUnlocked && !HighstakesOn) {
            foreach(var f in Fields) {
                f.SetHighstakesVisual();
            }

            HighstakesOn = true;
			ToggleHighStakesTween.PlayForward();
            HighstakesButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.casino_highstakes_off");
        }
    }

	public void TurnHighstakesOff() {
		if(HighstakesOn) {
			foreach (var f in Fields)
			{
				f.SetNormalStakesVisual();
			}

			HighstakesOn = false;
			ToggleHighStakesTween.PlayReverse();
			HighstakesButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.casino_highstakes_on");
		}
	}

	public void ToggleHighstakes() {
        if(GameApi.Instance.HighStakesUnlocked) {
            if(!HighstakesOn) {
                TurnHighstakesOn();
            } else {
				TurnHighstakesOff();
            }
        } else {
            // When high stakes are locked, a confirmation is shown and the premium store opens
            // only if the player accepts.
            UIViewManager.Instance.ShowModalConfirmation("ui.highstakes_locked_title", "ui.highstakes_locked_body", (success) => {
                if (success)
                    UIViewManager.Instance.PremiumStore.Show(false);
            }, true);
        }
    }

	public void Spin ()
	{

		// Ignored while a spin runs. If the request fails, the coroutine stops, and Update
		// re-enables the buttons on the next frame because Running is false.
		if (!Running) {
			// The previous spin's reward panel is tweened back out first.
			if (RewardTween.EndState) {
				RewardTween.PlayReverse();
			}

			Running = true;

			SpinButton.isEnabled = false;
			HighstakesButton.isEnabled = false;

			CurrentWinnerBlink = 0;

			CurrentMoved = 0;

			ResultIndex = -1;

			// A spin left running when the view was hidden is stopped, so only one moves the fields.
			StopCoroutine("FakeSpin");
			StartCoroutine("FakeSpin");
			GameApi.Instance.PlayCasino(HighstakesOn).watch().OnFinished += success => {
				if (!success) {

					Running = false;
					StopCoroutine("FakeSpin");
				}
			};
		}
	}

	void ResultReceived (int index)
	{

	}

	/// <summary>
	/// Advances one field and activates it. ActivateField turns off whichever field was active
	/// before.
	/// </summary>
	void MoveNext ()
	{
		CurrentFieldIndex++;

		// Roundabout
		if (CurrentFieldIndex >= Fields.Length) {
			CurrentFieldIndex = 0;
		}

		Fields [CurrentFieldIndex].ActivateField ();
	}

	IEnumerator FakeSpin ()
	{
		// Phase 1: Idle
		// Until Result is received
		while (ResultIndex == -1) {
			MoveNext ();
			yield return new WaitForSeconds (0.1f);
		}

		Logger.Log ("Result known, goto: " + ResultIndex.ToString ());
		// Phase 2: Forceful Idle
		// At least show some movement
		while (CurrentMoved < MinimumMoves) {
			MoveNext ();
			CurrentMoved++;
			yield return new WaitForSeconds (0.15f);
		}

		// Phase 3: Result Animation
		int rest = 0;
		int startRest = 0;
		// Forward steps left to reach the result around the ring. With 12 fields, being at field 9
		// with result 3 gives 12 + 3 - 9 = 6, and being at 3 with result 9 also gives 6.
		if (ResultIndex < CurrentFieldIndex) {
			rest = Fields.Length + ResultIndex - CurrentFieldIndex;
		} else {
			rest = ResultIndex - CurrentFieldIndex;
		}

		startRest = rest;

		Logger.Log ("Goto result..");

		while (ResultIndex != CurrentFieldIndex) {
			Logger.Log ("Rest: " + rest);
			MoveNext ();
			rest--;
			// The wait grows as rest shrinks. With startRest 6, the first step waits 0.8 - 0.8 * 5
			// / 6, about 0.13 s, and the last waits 0.8 s. When startRest is 0 the loop never
			// runs, so nothing is divided by zero.
			yield return new WaitForSeconds (0.8f - 0.8f * ((float)rest / (float)startRest));
		}

		Logger.Log ("Done spinning.");

        if(NextRewardRewards != null) {
            DisplayReward();
        }

        if (GameApi.Instance.CasinoBox != null) {
            ShowCasinoBoxModal();
        }

		// Running is cleared before the blinking, so a new Spin can start. Blinking ends once
		// Running is true again or after MaximumWinnerBlink + 1 blinks.
		Running = false;
		SpinButton.isEnabled = true;
		HighstakesButton.isEnabled = true;

		while (ResultIndex == CurrentFieldIndex) {
			Fields [CurrentFieldIndex].ActivateField ();
			CurrentWinnerBlink++;
			yield return new WaitForSeconds (0.4f);
			if (Running || CurrentWinnerBlink > MaximumWinnerBlink) {
				break;
			}
		}

		Logger.Log ("Cleaning.");
	}

    void DisplayReward() {
        // Only the first reward in the array is displayed.
        RewardDisplay.DisplayReward(NextRewardRewards[0]);
        NextRewardRewards = null;
    }
}
