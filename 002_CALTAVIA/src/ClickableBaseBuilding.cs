/*
 * Makes a base-view building clickable and mirrors its server state onto its renderer. Start finds
 * the slot, renderer and label, then polls every 0.2 seconds to update the level, the construction
 * state from upgrade or demolish tasks, and the dispatched state. Clicks pass through a static
 * SelectedBuilding so only one building is selected at a time, and OnClicked tells listeners which
 * one. GetCurrentOptionList trims the available actions according to that polled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using CALTAVIA.Network.Objects;

/// <summary>
/// The Animation component plays the "ClickBuilding" clip, and OnMouseUp needs a collider to
/// receive clicks.
/// </summary>
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(BoxCollider2D))]
public class ClickableBaseBuilding : MonoBehaviour
{
	#region Static events
	/*Static events/objects that all instances of this class will share-*/
	public delegate void OnClickedHandler (ClickableBaseBuilding building);
	public static event OnClickedHandler OnClicked;
	public static ClickableBaseBuilding SelectedBuilding;
	#endregion
	
	#region Private member variables
	public List<ActionOption> OptionList;
	#endregion
	
	#region Public member variables
	public BaseBuildingSlot Slot;
	public BaseBuildingRenderer Renderer;
    private BaseViewBuildingLabel Label;
	#endregion
	
    private bool IsUpgrading;
    /// <summary>
    /// Level 0 returns a copy of the full list.
    /// </summary>
    public List<ActionOption> GetCurrentOptionList
    {
        get
        {
            if(Slot.CurrentBuildingInstance.Level == 0) {
                return new List<ActionOption>(OptionList);
            } 
            DisableLogging.Logger.Log("Optionlist...");
            // Upgrading is checked before dispatch, so a building that is both still keeps
            // Equipment.
            if(IsUpgrading)
            {
                var tmpList = new List<ActionOption>(OptionList);
                tmpList.Remove(ActionOption.Destroy);
                tmpList.Remove(ActionOption.Upgrade);
                return tmpList;
            }
            if(IsDispatched)
            {
                var tmpList = new List<ActionOption>(OptionList);
                tmpList.Remove(ActionOption.Destroy);
                tmpList.Remove(ActionOption.Upgrade);
                tmpList.Remove(ActionOption.Equipment);
                return tmpList;
            }
            // This returns the field itself, not a copy, so a caller that edits it changes
            // OptionList for later calls.
            return OptionList;
        }
    }

    /// <summary>
    /// A building counts as dispatched when its Dispatched string is neither null nor empty.
    /// </summary>
    public bool IsDispatched
    {
        get
        {
            return !string.IsNullOrEmpty(Slot.CurrentBuildingInstance.Dispatched);
        }
    }
	void Start()
	{
        IsUpgrading = false;
		Renderer = GetComponent<BaseBuildingRenderer>();
		Slot = transform.parent.GetComponent<BaseBuildingSlot>();
        Label = GetComponent<BaseViewBuildingLabel>();

        // Polling starts in Start so Slot and Renderer are set before the first tick.
        InvokeRepeating("OnTick", 0.2f, 0.2f);
	}

    void OnTick()
    {
        if(gameObject.activeInHierarchy)
        {
            Renderer.SetLevel(Slot.CurrentBuildingInstance.Level);
            // While any upgrade task exists the demolish task is not examined, and the reset
            // branch is not reached either.
            var upgradeTask = GameApi.Instance.GetTaskWithType("UpgradeBuilding");
            var demolishTask = GameApi.Instance.GetTaskWithType("DemolishBuilding");
            if(upgradeTask != null)
            {
                var t = BuildingTask.Cast(upgradeTask);
                if(t.BuildingId == Slot.CurrentBuildingInstance.Id && !IsUpgrading)
                {
                    IsUpgrading = true;
                    Renderer.SetUnderConstruction(true);
                    // Selecting again re-raises OnClicked so listeners receive the building with
                    // its new construction state.
                    if(SelectedBuilding == this)
                    {
                        Select();
                    }
                }
            }
            else if(demolishTask != null)
            {
                // The demolish target id is read from the task's first parameter and unboxed as
                // Int64.
                var demolishBuildingId = ((Int64) demolishTask.Params[0]);
                if(demolishBuildingId == Slot.CurrentBuildingInstance.Id && !IsUpgrading)
                {
                    IsUpgrading = true;
                    Renderer.SetUnderConstruction(true);
                    if(SelectedBuilding == this)
                    {
                        Select();
                    }
                }
            }
            else
            {
                IsUpgrading = false;
                Renderer.SetUnderConstruction(false);
            }
            Renderer.SetDispatched(IsDispatched);
		}
    }

    public virtual void OnMouseUp()
    {
        DisableLogging.Logger.Log("Clicked Building...");
		// Clicks are ignored after a camera drag, while the pointer is over UI, or while a UI
		// event trigger is handling input.
		if(CameraMovementController.DistanceEventTriggered || ((UICamera.hoveredObject != UICamera.fallThrough) || (UIEventTrigger.current != null))){
			return;
		}
		DisableLogging.Logger.Log("Clicked Building!!");
        Select();
    }
    
    public void Select()
    {
        // Deselect runs even when this building is already selected, which hides the action
        // options before OnClicked fires.
        if(SelectedBuilding != null)
        {
            SelectedBuilding.Deselect();
        }
        SelectedBuilding = this;
        if(OnClicked != null)
        {
            OnClicked(this);
        }
        if(Label != null)
        {
            Label.Select();
        }
        SelectedBuilding = this;
        GetComponent<Animation>().Play("ClickBuilding");
    }

    public void Deselect()
    {
        if(Label != null)
        {
            Label.Deselect();
        }
        // Hides the shared action options panel but leaves SelectedBuilding set; the caller
        // replaces or clears it.
        UIActionOptions.Instance.Hide();
    }

	void OnApplicationQuit()
	{
		SelectedBuilding = null;
    }

	/// <summary>
	/// Clearing the static reference keeps it from pointing at a destroyed building.
	/// </summary>
	void OnDestroy () 
	{
		if(SelectedBuilding == this)
		{
			Deselect();
			SelectedBuilding = null;
		}
	}
	
}
