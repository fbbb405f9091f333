/*
 * Shows one equipment slot type as a checkbox entry of the parent UIEquipmentFilter, labeled with
 * the localized slot name and its item count. Clicks toggle the slot on the filter, and the
 * checkmark is redrawn only when the filter raises its change event.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
public class UIEquipmentFilterItem : MonoBehaviour
{
    public EquipmentSlotType EquipmentSlot;
    public UISprite Sprite;
    public UILabel Label;
    
    UIEquipmentFilter Filter;

	void Start()
	{
		Filter = GetComponentInParent<UIEquipmentFilter>();
		UpdateDisplay(Filter.IsSlotEnabled(EquipmentSlot));
		Filter.OnFilterSlotChanged += OnFilterChanged;
		Filter.OnCountsUpdated += OnCountsUpdated;
        OnCountsUpdated();
	}

	void OnCountsUpdated()
	{
        Label.text = GarnetecLocalization.GetFormattedValue("ui.equipment.slot_" + (int)EquipmentSlot) + " (" + NumberFormatter.Currency(Filter.GetSlotCount(EquipmentSlot)) + ")";
	}

	void OnFilterChanged(EquipmentSlotType type, bool enabled)
	{
		if (type == EquipmentSlot)
		{
			UpdateDisplay(enabled);
		}
	}

	void UpdateDisplay(bool enabled)
	{
		Sprite.spriteName = enabled ? "ui_check_ok" : "ui_check_failed";
	}

	public void OnClick()
	{
		// The sprite is not changed here; it is updated through OnFilterSlotChanged.
		Filter.ToggleSlot(EquipmentSlot);
	}
}
