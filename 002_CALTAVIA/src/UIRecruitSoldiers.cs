/*
 * Detail and purchase panel for one unit or trap type, chosen through Unit and then OnUnitSet.
 * OnUnitSet picks the atlas and sprite, fills the info and bonus widgets, and then runs
 * UpdateCapacity, UpdateTask, UpdateWeakness and Recalculate. Recalculate turns Count into
 * resource costs, build time and an instant-buy price, and then enables or disables the buttons.
 * GameApi events for units, buildings and tasks re-run these checks from Start until OnDestroy,
 * while resource snapshots are followed only while the object is enabled. Purchases go through
 * GameApi.HireUnits and dismissals through FireUnits.
 */
using UnityEngine;
using System;
using System.Linq;
using CALTAVIA.Network.Objects;

/// <summary>
/// This is basically the unit detail/buy view.
/// </summary>
public class UIRecruitSoldiers : MonoBehaviour
{
    [HideInInspector]
    public UnitDefinition Unit;
    [HideInInspector]
    public int Count = 0;

    public UILabel TimeLabel;

    public UIRequirementWidget RequirementType1;
    public UIRequirementWidget RequirementType2;
    public UIRequirementWidget RequirementType3;
    public UIRequirementWidget RequirementType4;

    public UIButton RecruitButton;
    public UIButton InstantRecruitButton;
    public UILabel InstantRecruitPriceLabel;

    public UILabeledSlider RecruitSlider;
    public UILabeledSlider DismissSlider;

    public UIUnitInformation InfoBox;

    public UISprite UnitImage;

    public GameObject LockedObject;
    public GameObject UnlockedObject;

    public UIUndockedTaskWidget TaskWidget;

    // For preselection of the tab when linking to research
    public UIView ResearchView;
    public UITabButton PreselectTabUnit;
    public UITabButton PreselectTabTrap;

    // Atlases for units and for traps.
    public UIAtlas AtlasUnits;
    public UIAtlas AtlasTraps;

    public UITroopBonuses BonusTable;

    public UILabel LabelGoodAgainst;
    public UILabel LabelWeakAgainst;

    public GameObject TrapLimitLabel;

    public UILabel UnitLockedText;

    public UIButton DismissButton;

    bool Traps = false;

    /// <summary>
    /// Price of an instant purchase from the last Recalculate. BuySelectedInstant checks gold
    /// against this value, and OnViewShow clears it before recomputing.
    /// </summary>
    int CurrentInstantCost = 0;

    private void Start()
    {
        GameApi.Instance.OnUnitsChange += HandleOnUnitsChange;
        GameApi.Instance.OnBuildingCreated += HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingRemoved += HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingUpdated += HandleOnBuildingUpdated;
        GameApi.Instance.OnTaskUpdated += HandleOnTaskUpdated;
        GameApi.Instance.OnTaskRemoved += HandleOnTaskUpdated;
        GameApi.Instance.OnTaskCreated += HandleOnTaskUpdated;

        // The slider starts at one unit, and OnUnitSet sets it back to one for each new unit.
        RecruitSlider.SetValue(1);
    }

    private void HandleOnTaskUpdated(PlayerTask task)
    {
        UpdateTask();
    }

    /// <summary>
    /// Any building creation, removal or update recomputes the slider range and the task state.
    /// </summary>
    private void HandleOnBuildingUpdated(PlayerBuilding building)
    {
        UpdateCapacity();
        UpdateTask();
    }

    private void OnDestroy()
    {
        GameApi.Instance.OnUnitsChange -= HandleOnUnitsChange;
        GameApi.Instance.OnBuildingCreated -= HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingRemoved -= HandleOnBuildingUpdated;
        GameApi.Instance.OnBuildingUpdated -= HandleOnBuildingUpdated;
        GameApi.Instance.OnTaskUpdated -= HandleOnTaskUpdated;
        GameApi.Instance.OnTaskRemoved -= HandleOnTaskUpdated;
        GameApi.Instance.OnTaskCreated -= HandleOnTaskUpdated;
    }

    private void OnResourceSnapshot(GameApi.ResourceSnapshotData snapshot)
    {
        Recalculate();
    }

    private void OnEnable()
    {
        DisableLogging.Logger.Log("Enable event", Color.cyan);
        // Subscribed in OnEnable and removed in OnDisable, so snapshots trigger Recalculate only
        // while the panel is active, unlike the events hooked in Start.
        GameApi.Instance.OnResourceSnapshot += OnResourceSnapshot;
    }

    void OnViewShow()
    {
        // If Unit is null, Recalculate does nothing and the cost stays zero.
        CurrentInstantCost = 0;

        Recalculate();
    }

    private void OnDisable()
    {
        DisableLogging.Logger.Log("Disable event", Color.cyan);
        GameApi.Instance.OnResourceSnapshot -= OnResourceSnapshot;
    }

    /// <summary>
    /// Checks the current task
    /// </summary>
    void UpdateTask()
    {
        // Traps and units use separate task types, BuildTraps and HireUnits. While a task of the
        // matching type exists, the recruit buttons and slider are hidden, so this panel offers no
        // new order of that kind. For traps the controls are also hidden when GetTrapCapacityLeft
        // is zero or less.
        if (Unit.Trap)
        {
            if (GameApi.Instance.GetTaskWithType("BuildTraps") != null || GetTrapCapacityLeft() <= 0)
            {
                UnityUtils.SetActive(false, RecruitButton.gameObject, InstantRecruitButton.gameObject, RecruitSlider.gameObject);
            }
            else
            {
                UnityUtils.SetActive(true, RecruitButton.gameObject, InstantRecruitButton.gameObject, RecruitSlider.gameObject);
            }

            // The task widget always follows the same task type, whichever branch hid or showed
            // the controls.
            TaskWidget.SetTaskType("BuildTraps");
        }
        else
        {
            if (GameApi.Instance.GetTaskWithType("HireUnits") != null)
            {
                UnityUtils.SetActive(false, RecruitButton.gameObject, InstantRecruitButton.gameObject, RecruitSlider.gameObject);
            }
            else
            {
                UnityUtils.SetActive(true, RecruitButton.gameObject, InstantRecruitButton.gameObject, RecruitSlider.gameObject);
            }

            TaskWidget.SetTaskType("HireUnits");
        }
    }

    /// <summary>
    /// Switches to research view.
    /// </summary>
    public void JumpToResearch()
    {
        // Shows the research view, selects the trap or unit tab to match the current entry, and
        // then hides the enclosing UIView if one is found among the parents.
        ResearchView.Show(false);

        if (Unit.Trap) {
            PreselectTabTrap.SelectTabIndex();
        } else {
            PreselectTabUnit.SelectTabIndex();
        }

        var parentView = NGUITools.FindInParents<UIView>(this.gameObject);
        if (parentView != null)
        {
            parentView.Hide();
        }
    }

    /// <summary>
    /// Switches back to the defensive units or recruitment overview.
    /// </summary>
    public void ShowPrevious()
    {
        if (Unit.Trap) {
            UIViewManager.Instance.DefensiveUnitsView.Show(false);
        } else {
            UIViewManager.Instance.RecruitmentListView.Show(false);
        }
    }

    /// <summary>
    /// Returns the number of traps that can still be built.
    /// </summary>
    /// <returns>Minimum of the trap production capacity and the remaining trap capacity.</returns>
    public int GetTrapCapacityLeft()
    {
        // Example: a capacity modifier of 100 with 95 traps built and a production capacity of 20
        // gives min(20, 5) = 5. With 102 traps built the result is -2, which callers treat the
        // same as zero.
        int trapsBuilt = GameApi.Instance.GetTrapCount();
        int MaxLimit = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.trapCapacity);
        return Mathf.Min((int)GameApi.Instance.Modifiers.GetModifier(ModifierType.trapProductionCapacity), MaxLimit - trapsBuilt);
    }

    /// <summary>
    /// Updates the capacity of the selected unit.
    /// </summary>
    void UpdateCapacity()
    {
        if (Unit.Trap)
        {
            var trapCapacity = GetTrapCapacityLeft();
            if (trapCapacity <= 0)
            {
                TrapLimitLabel.SetActive(true);
            }
            else
            {
                TrapLimitLabel.SetActive(false);
            }
            // Lowering the max also clamps the current value; for example, a value of 10 with a
            // new max of 5 becomes 5.
            RecruitSlider.MaxValue = trapCapacity;
            RecruitSlider.SetValue((int)Mathf.Min(RecruitSlider.MaxValue, RecruitSlider.Value));
        }
        else
        {
            TrapLimitLabel.SetActive(false);
            // Units are limited only by production capacity, not by how many are already owned.
            RecruitSlider.MaxValue = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.unitProductionCapacity);
            RecruitSlider.SetValue((int)Mathf.Min(RecruitSlider.MaxValue, RecruitSlider.Value));
        }
    }

    /// <summary>
    /// Called when a new unit definition is set.
    /// </summary>
    public void OnUnitSet()
    {
        // Switch atlas according to trap status of the unit.
        if (Unit.Trap) {
            // The atlas is set before the sprite name, so the key is looked up in the matching
            // atlas.
            UnitImage.atlas = AtlasTraps;
        } else {
            UnitImage.atlas = AtlasUnits;
        }

        // Reset recruit slider
        RecruitSlider.SetValue(1);
        RecruitSlider.MinValue = 1;

        // Set sprite
        UnitImage.spriteName = Unit.Key;

        // Preload Unit info data to unit info box
        InfoBox.Unit = Unit;
        InfoBox.ShowInfo();

        // Initiate Recalculations
        Invoke("Recalculate", 0.0f);

        // Switch locked/unlocked GO
        LockedObject.SetActive(!GameApi.Instance.UnitIsUnlocked(Unit.Key));
        // Exactly one of the locked and unlocked objects is active, and both are decided by
        // UnitIsUnlocked.
        UnlockedObject.SetActive(GameApi.Instance.UnitIsUnlocked(Unit.Key));

        // Set unit locked text
        UnitLockedText.text = GarnetecLocalization.GetFormattedValue("ui.item_locked_research", Unit.Key);

        // Update the maximum possible production count.
        UpdateCapacity();

        // Check what kind of task we want to produce
        UpdateTask();

        // Show what's strong and weak against this unit
        UpdateWeakness();

        // Trigger initial update
        Recalculate();

        // Update troops bonuses. (*_training and *_hp)
        BonusTable.Refresh(Unit);
    }

    /// <summary>
    /// Each label starts from its localized heading and gets one localized category name per entry,
    /// separated by commas. The first flag skips the separator before the first name, so categories
    /// A and B give heading + A + ", " + B. Category keys are ui.units_category_ followed by the
    /// lowercased category name.
    /// </summary>
    void UpdateWeakness()
    {
        LabelGoodAgainst.text = GarnetecLocalization.GetFormattedValue("ui.unit_detail_good");
        LabelWeakAgainst.text = GarnetecLocalization.GetFormattedValue("ui.unit_detail_weak");

        var first = true;
        foreach (var category in Unit.GoodAgainst())
        {
            if (!first)
            {
                LabelGoodAgainst.text += ", ";
            }
            else
            {
                first = false;
            }
            LabelGoodAgainst.text += GarnetecLocalization.GetFormattedValue("ui.units_category_" + category.ToString().ToLower());
        }

        first = true;
        foreach (var category in Unit.WeakAgainst())
        {
            if (!first)
            {
                LabelWeakAgainst.text += ", ";
            }
            else
            {
                first = false;
            }
            LabelWeakAgainst.text += GarnetecLocalization.GetFormattedValue("ui.units_category_" + category.ToString().ToLower());
        }
    }

    /// <summary>
    /// Any change in unit counts recomputes capacity, task state and costs; the key and the
    /// quantities are not used.
    /// </summary>
    void HandleOnUnitsChange(string key, int quantity, int oldQuantity)
    {
        UpdateCapacity();
        UpdateTask();
        Recalculate();
    }

    /// <summary>
    /// Does nothing until Unit is set.
    /// </summary>
    public void Recalculate()
    {
        if (Unit != null)
        {
            // Costs scale linearly; for example, a Count of 3 with Food 50 asks for 150 food.
            RequirementType1.Requirement.Count = Count * Unit.Food;
            RequirementType2.Requirement.Count = Count * Unit.Oil;
            RequirementType3.Requirement.Count = Count * Unit.Wood;
            RequirementType4.Requirement.Count = Count * Unit.Metal;

            RequirementType1.Recalculate();
            RequirementType2.Recalculate();
            RequirementType3.Recalculate();
            RequirementType4.Recalculate();

            // Traps and units use different effective-duration calls, and both are given Count
            // times the base build seconds.
            int duration = 0;

            if (!Unit.Trap)
            {
                duration = (int)GameApi.Instance.GetEffectiveRecruitUnitsDuration(Count * Unit.BuildingTimeSeconds);
                TimeLabel.text = NumberFormatter.Duration(duration, false, false);
            }
            else
            {
                duration = (int)GameApi.Instance.GetEffectiveRecruitTrapsDuration(Count * Unit.BuildingTimeSeconds);
                TimeLabel.text = NumberFormatter.Duration(duration, false, false);
            }

            // The instant price is derived from the effective duration and the Result values of
            // the four requirement widgets.
            CurrentInstantCost = GameApi.Instance.GetCreditsForInstantBuy(duration,
                                                                          RequirementType1.Result,
                                                                          RequirementType2.Result,
                                                                          RequirementType3.Result,
                                                                          RequirementType4.Result);

            InstantRecruitPriceLabel.text = NumberFormatter.Currency(CurrentInstantCost);

            // Update dismiss slider range
            if (GameApi.Instance.Units.ContainsKey(Unit.Key) && GameApi.Instance.Units[Unit.Key] > 0)
            {
                // Dismissal is possible only for owned units. The dismiss slider's max is the
                // owned count; otherwise it is 0 and the button is disabled.
                DismissButton.isEnabled = true;
                DismissSlider.MaxValue = GameApi.Instance.Units[Unit.Key];
                DismissSlider.SliderValueChanged();
            }
            else
            {
                DismissButton.isEnabled = false;
                DismissSlider.MaxValue = 0;
                DismissSlider.SliderValueChanged();
            }

            // A slider value of 0 disables both buttons. Otherwise instant recruit is always
            // allowed, while normal recruit also needs all four resource requirements to pass.
            if (RecruitSlider.Value == 0)
            {
                InstantRecruitButton.isEnabled = false;
                RecruitButton.isEnabled = false;
            }
            else
            {
                InstantRecruitButton.isEnabled = true;
                RecruitButton.isEnabled = RequirementType1.RequirementPassed &&
                                          RequirementType2.RequirementPassed &&
                                          RequirementType3.RequirementPassed &&
                                          RequirementType4.RequirementPassed;
            }
        }
    }

    public void BuySelected()
    {
        // Queues a normal hire of Count units and closes the recruitment task view without waiting
        // for the request result.
        GameApi.Instance.HireUnits(Unit.Key, Count, false);
        UIViewManager.Instance.RecruitmentTaskView.Hide();
    }

    public void BuySelectedInstant()
    {
        // Gold is checked against the price from the last Recalculate. An instant hire is sent
        // only on success, and the notification appears only if the watched request finishes
        // successfully.
        UIViewManager.Instance.PrecheckGoldQuantity(CurrentInstantCost, success => {
            if (success) {
                var promise = UIViewManager.Instance.WatchRequest(GameApi.Instance.HireUnits(Unit.Key, Count, true), null);
                promise.OnFinished += ( success2 ) => {
                    if (success2) {
                        UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.recruit_instant_notification", Count, Unit.Key));
                    }
                };
            }
        }, false);
    }

    public void DismissSelected()
    {
        // The dismiss slider value is cast to int and sent as the number of units to fire.
        UIViewManager.Instance.WatchRequest(GameApi.Instance.FireUnits(Unit.Key, (int)DismissSlider.Value), null);
    }
}
