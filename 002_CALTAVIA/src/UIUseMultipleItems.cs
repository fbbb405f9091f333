/*
 * Lets the player choose how many of one inventory item to use. Initialize sets a slider from 1 to
 * the owned count. Slider changes update a preview label, and SendUseRequest sends the chosen
 * amount and hides the view on success.
 */
using UnityEngine;
using System;
using CALTAVIA.Network.Messages;

public class UIUseMultipleItems : MonoBehaviour
{
    [NonSerialized]
    public ItemDefinition CurrentItem;
    public string CurrentItemKey;
    public UILabeledSlider ValueSlider;
    public UILabel ResultText;

    void Start()
    {
        EventDelegate.Add(ValueSlider.Slider.onChange, HandleSliderChanged);
    }

    public void Initialize(string itemKey)
    {
        CurrentItemKey = itemKey;
        CurrentItem = GameMetaData.FindItem(itemKey);

        int maxValue = 0;
        // A key missing from the inventory leaves maxValue at 0, below the slider minimum of 1.
        GameApi.Instance.Inventory.TryGetValue(itemKey, out maxValue);
        
        ValueSlider.MaxValue = maxValue;
        ValueSlider.MinValue = 1;
        ValueSlider.SetValue(1);
        ValueSlider.SetIcon(CurrentItem.SpriteName);
        // Runs the change handler now, so the preview matches the initial value of 1.
        ValueSlider.SliderValueChanged();
    }

    private void HandleSliderChanged()
    {
        if (CurrentItem.CanUseMultipleItemsAtOnce)
        {
            ResultText.text = CurrentItem.GetMultipliedDisplayName(ValueSlider.Value);
        }
        else
        {
            ResultText.text = string.Empty;
        }
    }

    public void SendUseRequest()
    {
        // The slider value can exceed the int range, and Convert.ToInt32 would then throw
        // OverflowException.
        if (this.ValueSlider.Value <= int.MaxValue)
        {
            UIViewManager.Instance.WatchRequest(
                GameApi.Instance.UseItem(CurrentItemKey, Convert.ToInt32(this.ValueSlider.Value)),
                obj =>
                {
                    // SUCCESS!
                    this.GetComponent<UIView>().Hide();
                });
        }
        else
        {
            Debug.LogError("Cannot use more than int.MaxValue items at once. (srsly?)");
        }
    }


}
