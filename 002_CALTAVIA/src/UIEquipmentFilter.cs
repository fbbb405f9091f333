/*
 * Holds the equipment filter state: a set of disabled slot types and a bit mask of disabled
 * qualities 0 to 4. Everything starts enabled. Events fire only when an enable or disable call
 * actually changes the state. Matches tests an item definition against both filters. UpdateCounts
 * stores per-slot and per-quality counts for display and announces them through OnCountsUpdated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIEquipmentFilter : MonoBehaviour
{
    public delegate void FilterSlotChangedHandler(EquipmentSlotType type, bool enabled);
    public delegate void FilterQualityChangedHandler(int quality, bool enabled);
    public delegate void CountsUpdatedHandler();

    public event FilterSlotChangedHandler OnFilterSlotChanged;
    public event FilterQualityChangedHandler OnFilterQualityChanged;
    public event CountsUpdatedHandler OnCountsUpdated;

    HashSet<EquipmentSlotType> DisabledTypes = new HashSet<EquipmentSlotType>();
    Dictionary<EquipmentSlotType, int> ByType;

    /// <summary>
    /// Bit n set means quality n is hidden; for example, 0b00101 hides qualities 0 and 2.
    /// </summary>
    int DisabledQualityTypes = 0;
    Dictionary<int, int> ByQuality;

    public bool IsQualityEnabled(int quality)
    {
        // Qualities outside 0..4 report as not enabled. The shift binds tighter than &, so 1 <<
        // quality is masked.
        return quality >= 0 && quality <= 4 && (1 << quality & DisabledQualityTypes) == 0;
    }

    public bool EnableQuality(int quality)
    {
        if (quality >= 0 && quality <= 4)
        {
            // The old mask is kept to detect a change; enabling an already enabled quality returns
            // false and raises no event.
            int value = DisabledQualityTypes;
            DisabledQualityTypes &= ~(1 << quality);
            if (value != DisabledQualityTypes && OnFilterQualityChanged != null)
            {
                OnFilterQualityChanged(quality, true);
            }
            return (value != DisabledQualityTypes);
        }
        return false;
    }

    public bool DisableQuality(int quality)
    {
        if (quality >= 0 && quality <= 4)
        {
            int value = DisabledQualityTypes;
            // For example, disabling quality 3 sets the bit with value 8.
            DisabledQualityTypes |= (1 << quality);
            if (value != DisabledQualityTypes && OnFilterQualityChanged != null)
            {
                OnFilterQualityChanged(quality, false);
            }
            return (value != DisabledQualityTypes);
        }
        return false;
    }

    public void ToggleQuality(int quality)
    {
        if (quality >= 0 && quality <= 4)
        {
            if (IsQualityEnabled(quality))
            {
                DisableQuality(quality);
            }
            else
            {
                EnableQuality(quality);
            }
        }
    }

    public bool IsSlotEnabled(EquipmentSlotType type)
    {
        return !DisabledTypes.Contains(type);
    }

    public void ToggleSlot(EquipmentSlotType type)
    {
        if (IsSlotEnabled(type))
        {
            DisableSlot(type);
        }
        else
        {
            EnableSlot(type);
        }
    }

    public bool EnableSlot(EquipmentSlotType type)
    {
        // Remove returns false when the type was not disabled, so the event fires only on a real
        // change.
        bool removed = DisabledTypes.Remove(type);
        if (removed && OnFilterSlotChanged != null)
        {
            OnFilterSlotChanged(type, true);
        }

        return removed;
    }

    public bool DisableSlot(EquipmentSlotType type)
    {
        // Add returns false for a type already disabled, which suppresses a duplicate event.
        bool added = DisabledTypes.Add(type);
        if (added && OnFilterSlotChanged != null)
        {
            OnFilterSlotChanged(type, false);
        }
        return added;
    }

    public bool Matches(ItemDefinition key)
    {
        // Items outside the equipment category never match, whatever the filters are.
        if (key.Category != ItemInventoryCategory.Equipment)
        {
            return false;
        }

        // With nothing disabled, any equipment matches without parsing its arguments.
        if (DisabledTypes.Count == 0 && DisabledQualityTypes == 0)
        {
            return true;
        }

        // The slot comes from argument 1 and the quality from argument 2, both converted to
        // integers.
        EquipmentSlotType type = (EquipmentSlotType)Convert.ToInt32(key.DisplayNameArgs[1]);

        return IsSlotEnabled(type) && IsQualityEnabled(Convert.ToInt32(key.DisplayNameArgs[2]));
    }


    public int GetQualityCount(int quality)
    {
        int value = 0;
        if (ByQuality != null)
        {
            // TryGetValue leaves 0 for unknown keys, and every count is 0 before UpdateCounts is
            // called.
            ByQuality.TryGetValue(quality, out value);
        }
        return value;
    }

    public int GetSlotCount(EquipmentSlotType type)
    {
        int value = 0;
        if (ByType != null)
        {
            ByType.TryGetValue(type, out value);
        }
        return value;
    }

    public void UpdateCounts(Dictionary<EquipmentSlotType, int> byType, Dictionary<int, int> byQuality)
    {
        // The dictionaries are kept by reference, so later changes by the caller show up in the
        // counts.
        ByType = byType;
        ByQuality = byQuality;
        if (OnCountsUpdated != null)
        {
            OnCountsUpdated();
        }
    }
}
