/*
 * Lets the player choose injured units to heal and shows the resource cost, recovery time and
 * instant-heal price of that choice. OnViewShow reads the effective hospital capacity and requests
 * injured units. OnInjuredUnits then builds one row for each unit type that is still injured and
 * not already recovering, and each row reports its count back through UpdateUnitCount.
 * SelectedUnits, which maps a unit key to its chosen count, drives Recalculate; resource snapshots
 * and modifier changes also rerun it. While a RecoverUnits task is running, the task widget takes
 * the place of both heal buttons.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIHospitalView : MonoBehaviour {
	/// <summary>
	/// Effective capacity, read again on show, on modifier change and on each injured-units update.
	/// </summary>
	public int HospitalCapacity;

	public GameObject PrefabUnityEntry;
	public UITable Table;

	public UIRequirementWidget RequirementType1;
	public UIRequirementWidget RequirementType2;
	public UIRequirementWidget RequirementType3;
	public UIRequirementWidget RequirementType4;

	public UITaskWidget TaskWidget;

	/// <summary>
	/// Unit key to chosen count; replaced with a new empty map each time the rows are rebuilt.
	/// </summary>
	public Dictionary<string, int> SelectedUnits;

	public UILabel RecoverTimeLabel;
	public UILabel CapacityLabel;
	public UISprite CapacityBar;

	public UILabel SelectedCountLabel;
	public UISprite SelectedCountBar;

	public UIButton HealButton;
	public UIButton InstantHealButton;
	public UILabel InstantHealPriceLabel;

	/// <summary>
	/// TotalCount is the sum of remaining injured units over all rows; SelectedCount is the sum of
	/// SelectedUnits.
	/// </summary>
	int TotalCount;
	int SelectedCount;

	/// <summary>
	/// Seconds needed to heal the selection after the speed modifier is applied; a value of 0 sends
	/// HealSelected down the instant path.
	/// </summary>
	int RecoverTimeTotal;

	/// <summary>
	/// Credits for an instant heal of the selection; 0 whenever nothing is selected.
	/// </summary>
	int CurrentInstantCost;

	void Start() {
		this.SelectedUnits = new Dictionary<string, int> ();

		GameApi.Instance.OnResourceSnapshot += OnResourceSnapshot;
		GameApi.Instance.OnTaskCreated += OnTaskEvent;
		GameApi.Instance.OnTaskRemoved += OnTaskEvent;
		GameApi.Instance.OnTaskUpdated += OnTaskEvent;
		GameApi.Instance.OnInjuredUnits += OnInjuredUnits;
		GameApi.Instance.OnModifiersInvalidated += OnModifiersInvalidated;
	}

	void OnViewShow() {
		this.HospitalCapacity = GameApi.Instance.GetEffectiveHospitalCapacity ();

		GameApi.Instance.GetInjuredUnits ();

		// Sets each row currently in the table to its minimum.
		this.ClearSelection ();

		UpdateTaskDisplay ();
	}

	void OnTaskEvent(PlayerTask task) {
		UpdateTaskDisplay ();
	}

	void UpdateTaskDisplay() {
		// A running RecoverUnits task hides both heal buttons and shows its progress in the task
		// widget.
		bool tasksRunning = GameApi.Instance.NumberOfTasksRunningWithTypes ("RecoverUnits") >= 1;
		
		this.TaskWidget.gameObject.SetActive (tasksRunning);
		this.HealButton.gameObject.SetActive(!tasksRunning);
		this.InstantHealButton.gameObject.SetActive(!tasksRunning);
	}

	void OnDestroy() {
		GameApi.Instance.OnInjuredUnits -= OnInjuredUnits;
		GameApi.Instance.OnResourceSnapshot -= OnResourceSnapshot;
		GameApi.Instance.OnTaskCreated -= OnTaskEvent;
		GameApi.Instance.OnTaskRemoved -= OnTaskEvent;
		GameApi.Instance.OnTaskUpdated -= OnTaskEvent;
		GameApi.Instance.OnModifiersInvalidated -= OnModifiersInvalidated;
	}

	void OnModifiersInvalidated() {
		this.HospitalCapacity = (GameApi.Instance.GetEffectiveHospitalCapacity ());
		
		this.CapacityLabel.text = string.Format("{0}/{1}",
		                                        NumberFormatter.Currency(TotalCount),
		                                        NumberFormatter.Currency(HospitalCapacity));
		// Float division yields the bar fraction; for example, 450 injured with capacity 600 fills
		// 0.75.
		this.CapacityBar.fillAmount = TotalCount / ((float)HospitalCapacity);

		this.Recalculate ();
	}

	void OnResourceSnapshot(GameApi.ResourceSnapshotData snapshot) {
		this.Recalculate ();
	}

	void OnViewHide() {
		
	}

	/// <summary>
	/// Subtracts recovering counts per key on a copy, so the dictionary passed in is left
	/// unchanged; without a recovering map, the totals are returned as they are. Example: 10
	/// injured and 4 recovering leaves 6.
	/// </summary>
	Dictionary<string, int> GetRemainingInjuredUnits(Dictionary<string, int> totalInjuredUnits, Dictionary<string, int> recoveringUnits) {
		if (recoveringUnits == null) {
			return totalInjuredUnits;
		}

		Dictionary<string, int> remainingInjured = new Dictionary<string, int> (totalInjuredUnits);
		foreach (KeyValuePair<string, int> p in recoveringUnits) {
			remainingInjured [p.Key] -= p.Value;
		}

		return remainingInjured;
	}

	void OnInjuredUnits(Dictionary<string, int> injuredUnits, Dictionary<string, int> recoveringUnits) {
		DisableLogging.Logger.Log ("OnInjuredUnits");

		this.TotalCount = 0;
		this.HospitalCapacity = (GameApi.Instance.GetEffectiveHospitalCapacity ());

		// clear
		this.Table.ClearContent();

		// A fresh map matches the fresh rows; counts enter it only through the row callbacks.
		SelectedUnits = new Dictionary<string, int> ();

		// refill
		foreach (KeyValuePair<string, int> p in GetRemainingInjuredUnits(injuredUnits, recoveringUnits)) {
			// Types whose remaining count is 0 or less get no row and add nothing to TotalCount.
			if (p.Value > 0) {
				// Each row receives the unit definition, the remaining count as its amount, and a
				// callback that stores the chosen count for that key.
				this.Table.AddChildPrefab<UIPassSoldierCountValue> (this.PrefabUnityEntry).Setup (
				                GameMetaData.FindUnit (p.Key), p.Value, delegate(KeyValuePair<string, int> pair) {
					UpdateUnitCount (pair.Key, pair.Value);
				});

				TotalCount += p.Value;
			}
		}

		this.Table.DelayedReposition ();

		// recalc
		this.CapacityLabel.text = string.Format("{0}/{1}",
		                                        NumberFormatter.Currency(TotalCount),
		                                        NumberFormatter.Currency(HospitalCapacity));
		this.CapacityBar.fillAmount = TotalCount / ((float)HospitalCapacity);

		this.Recalculate ();
	}

	void Recalculate() {
		GameApi api = GameApi.Instance;

		this.RecoverTimeTotal = 0;
		this.SelectedCount = 0;

		// reset counters
		this.RequirementType1.Requirement.Count = 0;
		this.RequirementType2.Requirement.Count = 0;
		this.RequirementType3.Requirement.Count = 0;
		this.RequirementType4.Requirement.Count = 0;

		// recalculate material cost
		foreach (KeyValuePair<string, int> pair in SelectedUnits) {
			// The cost for each resource is 30% of unit cost times count, rounded half away from
			// zero for each type before summing; for example, 7 units at 15 food give 31.5,
			// counted as 32.
			UnitDefinition unit = GameMetaData.FindUnit (pair.Key);

			// 30%
			this.RequirementType1.Requirement.Count += Convert.ToInt32 (Math.Round(pair.Value * unit.Food * 0.3, 0, MidpointRounding.AwayFromZero));
			this.RequirementType2.Requirement.Count += Convert.ToInt32 (Math.Round(pair.Value * unit.Oil * 0.3, 0, MidpointRounding.AwayFromZero));
			this.RequirementType3.Requirement.Count += Convert.ToInt32 (Math.Round(pair.Value * unit.Wood * 0.3, 0, MidpointRounding.AwayFromZero));
			this.RequirementType4.Requirement.Count += Convert.ToInt32 (Math.Round(pair.Value * unit.Metal * 0.3, 0, MidpointRounding.AwayFromZero));

			this.SelectedCount += pair.Value;

			// Recovery seconds come from GameApi, based on the total build seconds of that type
			// and its tier, and are summed across types.
			this.RecoverTimeTotal += GameApi.Instance.GetUnitRecoverySeconds (unit.BuildingTimeSeconds * pair.Value, unit.Tier);
		}

		// recalc all tables
		this.RequirementType1.Recalculate ();
		this.RequirementType2.Recalculate ();
		this.RequirementType3.Recalculate ();
		this.RequirementType4.Recalculate ();

		// Divides the summed seconds by the multiplier GameApi derives from the recovery speed
		// bonus, then stores the ceiling as an int.
		this.RecoverTimeTotal = (int) Math.Ceiling (RecoverTimeTotal / api.GetMultiplier (api.Modifiers.GetModifier (ModifierType.unitRecoverySpeedBonus)));
        RecoverTimeLabel.text = NumberFormatter.Duration(RecoverTimeTotal);

		// selected count & bar
		this.SelectedCountLabel.text = string.Format("{0}/{1}",
		                                        NumberFormatter.Currency(SelectedCount),
		                                        NumberFormatter.Currency(this.TotalCount));
		// Guarded so an empty hospital shows an empty bar instead of dividing by zero.
		this.SelectedCountBar.fillAmount = this.TotalCount > 0 ? this.SelectedCount / ((float)this.TotalCount) : 0f;
		
		if (this.SelectedCount == 0) {
			this.HealButton.isEnabled = false;
			this.InstantHealButton.isEnabled = false;

			CurrentInstantCost = 0;
		} else {
			RequirementResult[] resources = new RequirementResult[]{
				api.CheckRequirement (RequirementType1.Requirement),
				api.CheckRequirement (RequirementType2.Requirement),
				api.CheckRequirement (RequirementType3.Requirement),
				api.CheckRequirement (RequirementType4.Requirement)
			};

			this.InstantHealButton.isEnabled = true;
			// Instant heal stays available even when resources are short, since its price is
			// computed from the time and all four requirement results; a normal heal needs all
			// four checks to pass.
			this.HealButton.isEnabled = resources[0].Passed && resources[1].Passed && resources[2].Passed && resources[3].Passed;

			CurrentInstantCost = api.GetCreditsForInstantBuy(RecoverTimeTotal, resources);
		}

		this.InstantHealPriceLabel.text = NumberFormatter.Currency(this.CurrentInstantCost);
	}

	void UpdateUnitCount(string key, int count) {
		DisableLogging.Logger.Log ("Set: " + key + " count: " + count);

		// Overwrites the count for that key; a row set back to 0 stays in the map with 0 and adds
		// nothing.
		SelectedUnits [key] = count;

		this.Recalculate ();
	}

	public void SelectAll() {
		foreach (Transform child in this.Table.GetChildList()) {
			child.GetComponent<UIPassSoldierCountValue>().SetMaxValue();
		}
	}

	public void ClearSelection() {
		foreach (Transform child in this.Table.GetChildList()) {
			child.GetComponent<UIPassSoldierCountValue>().SetMinValue();
		}
	}

	public void HealSelected() {
		// A zero recovery time, which includes an empty selection, goes through the instant path
		// and its gold precheck.
		if (this.RecoverTimeTotal == 0) {
			// heal instantly
			this.HealSelectedInstant();
		} else {
			// When the request finishes, successful or not, the injured list is fetched again so
			// the rows and totals match the server.
			UIViewManager.Instance.WatchRequest (GameApi.Instance.RecoverUnits (SelectedUnits, false)).OnFinished += delegate(bool success) {
				GameApi.Instance.GetInjuredUnits();
			};
		}
	}

	public void HealSelectedInstant() {
		// The gold check uses the current instant price; the notification reads SelectedCount at
		// the moment the request finishes.
		UIViewManager.Instance.PrecheckGoldQuantity (CurrentInstantCost, delegate(bool success) {
			if (success) {
				UIViewManager.Instance.WatchRequest (GameApi.Instance.RecoverUnits (SelectedUnits, true)).OnFinished += delegate(bool success2) {
					if (success2) {
						UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.recover_instant_notification", SelectedCount));
					}

					GameApi.Instance.GetInjuredUnits();
				};
			}
		});
	}
}
