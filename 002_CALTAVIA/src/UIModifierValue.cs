/*
 * Label showing a modifier value from a chosen category. Update redraws it whenever the value
 * changes, and it is recolored when a resource reaches its capacity, both on each redraw and on
 * every resource snapshot.
 */
using UnityEngine;

public class UIModifierValue : UIColoredResourceLabel
{
	public ModifierType GetModifier;
	public WatchModifierCategory Category;

    public Color SpecialColor;

	/// <summary>
	/// Null means not yet drawn, or reset by ForceRefresh, so the next Update always redraws.
	/// </summary>
	private double? CachedValue;
	
	private void Awake()
	{
		GameApi.Instance.OnResourceSnapshot += HandleOnResourceSnapshot;
	}
	
	private void OnDestroy()
	{
		GameApi.Instance.OnResourceSnapshot -= HandleOnResourceSnapshot;
	}

	private void HandleOnResourceSnapshot (GameApi.ResourceSnapshotData snapshot)
	{
		UpdateCapacityColor();
	}

	/// <summary>
	/// Reads the modifier from the source picked by Category, then adds the active-skill protected
	/// amount for the same modifier type.
	/// </summary>
	private double GetValue()
	{
		var base_value = 0D;
		
		switch (Category)
		{
		case WatchModifierCategory.All:
            base_value = GameApi.Instance.Modifiers.GetModifier(GetModifier);
			break;
		case WatchModifierCategory.Vip:
			base_value = GameApi.Instance.Modifiers.GetVipModifier(GetModifier, 0);
			break;
		case WatchModifierCategory.Research:
			base_value = GameApi.Instance.Modifiers.GetResearchModifier(GetModifier, 0);
			break;
		case WatchModifierCategory.Hero:
			base_value = GameApi.Instance.Modifiers.GetHeroModifier(GetModifier, 0);
			break;
		case WatchModifierCategory.Buildings:
			base_value = GameApi.Instance.Modifiers.GetBuildingModifier(GetModifier, 0);
			break;
		case WatchModifierCategory.Boosts:
			base_value = GameApi.Instance.Modifiers.GetBoostModifier(GetModifier, 0);
			break;

		}

        base_value += GameApi.Instance.GetActiveSkillProtectedResourceAmount(GetModifier);

	    return base_value;
	}

	public void ForceRefresh()
	{
		CachedValue = null;
	}
	
	private void Update()
	{
		var currentValue = GetValue();

		// Redraws only on the first frame or when the value differs from the cache, so unchanged
		// values cost just the lookup.
		if (CachedValue == null || currentValue != CachedValue)
		{
			CachedValue = GetValue();
			// The double is truncated to int for display.
			SetValue((int)CachedValue, string.Empty);
			UpdateCapacityColor();
		}
	}

    /// <summary>
    /// For the five resource capacity modifiers, when the held amount is at or above the capacity,
    /// the label uses SpecialColor and gets the "capacity full" suffix. For example, a capacity of
    /// 10000 with 10000 held counts as full. Otherwise the default color and no suffix are used.
    /// </summary>
    private void UpdateCapacityColor()
    {
        if (Label != null)
        {
            if (GetModifier == ModifierType.type1Capacity && CachedValue != null && GameApi.Instance.ResourceType1.Value >= CachedValue)
            {
                Label.color = SpecialColor;
                SetValue((int)CachedValue, GarnetecLocalization.GetFormattedValue("ui.capacity_full"));
            }
            else if (GetModifier == ModifierType.type2Capacity && CachedValue != null && GameApi.Instance.ResourceType2.Value >= CachedValue)
            {
                Label.color = SpecialColor;
                SetValue((int)CachedValue, GarnetecLocalization.GetFormattedValue("ui.capacity_full"));
            }
            else if (GetModifier == ModifierType.type3Capacity && CachedValue != null && GameApi.Instance.ResourceType3.Value >= CachedValue)
            {
                Label.color = SpecialColor;
                SetValue((int)CachedValue, GarnetecLocalization.GetFormattedValue("ui.capacity_full"));
            }
            else if (GetModifier == ModifierType.type4Capacity && CachedValue != null && GameApi.Instance.ResourceType4.Value >= CachedValue)
            {
                Label.color = SpecialColor;
                SetValue((int)CachedValue, GarnetecLocalization.GetFormattedValue("ui.capacity_full"));
            }
            else if (GetModifier == ModifierType.type5Capacity && CachedValue != null && GameApi.Instance.ResourceType5.Value >= CachedValue)
            {
                Label.color = SpecialColor;
                SetValue((int)CachedValue, GarnetecLocalization.GetFormattedValue("ui.capacity_full"));
            }
            else
            {
                Label.color = DefaultColor;
                if (CachedValue != null)
                    SetValue((int)CachedValue, string.Empty);
            }
        }
    }
}
