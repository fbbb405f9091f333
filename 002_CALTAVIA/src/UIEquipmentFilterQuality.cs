/*
 * Works like the slot filter entry but is keyed by an integer quality, and its label is tinted by
 * RewardItem.RarityColors at that index. Quality must therefore be a valid index into that array
 * and a quality the filter can count and toggle.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
public class UIEquipmentFilterQuality : MonoBehaviour
{
    public int Quality;
    public UISprite Sprite;
    public UILabel Label;
    
    UIEquipmentFilter Filter;

	void Start()
	{
		Filter = GetComponentInParent<UIEquipmentFilter>();
		Label.color = RewardItem.RarityColors[Quality];
		UpdateDisplay(Filter.IsQualityEnabled(Quality));
		Filter.OnFilterQualityChanged += OnFilterChanged;
		Filter.OnCountsUpdated += OnCountsUpdated;
		OnCountsUpdated();
	}

	void OnCountsUpdated()
	{
		// For example, Quality 2 uses the key ui.equipment.quality_2.
		Label.text = GarnetecLocalization.GetFormattedValue("ui.equipment.quality_" + Quality) + " (" + NumberFormatter.Currency(Filter.GetQualityCount(Quality)) + ")";
	}

	void OnFilterChanged(int quality, bool enabled)
	{
		if (quality == Quality)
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
	    Filter.ToggleQuality(Quality);
	}
}
