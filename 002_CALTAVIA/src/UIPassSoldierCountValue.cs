/*
 * Binds one unit type to a slider that runs from zero to the inventory count. Setup stores the
 * unit, count and callback, fills the labels and sets the slider to zero. Either ValueChanged
 * overload reads the slider's absolute value again. It reports the unit's name and the whole count
 * to the callback only when the count differs from the last one reported.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIPassSoldierCountValue : MonoBehaviour {

	[HideInInspector]
	public UnitDefinition Unit;

	private int currentCount;

	[HideInInspector]
	public int InventoryCount;

	public UILabeledSlider Slider;

	public UILabel NameLabel;

	public UILabel MaxCountLabel;


	public Action<KeyValuePair<string, int>> Callback;


	void Start () {	
	}

	public void Setup(UnitDefinition unit, int count, Action<KeyValuePair<string, int>> callback) {
		Unit = unit;
		InventoryCount = count;
		Callback = callback;

		Slider.MinValue = 0;
		Slider.MaxValue = count;		
		Slider.SetIcon(unit.Key );			
		NameLabel.text = GarnetecLocalization.GetFormattedValue("unit." + unit.Key);
		// Seeded from the slider so that later changes are compared with its actual position.
		currentCount = (int)Slider.GetSliderAbsoluteValue();

		MaxCountLabel.text = NumberFormatter.Currency(count);

		SetMinValue();
	}

	public void SetMaxValue()
	{
		Slider.Slider.value = 1;
		Slider.SliderValueChanged();
	}
	
	public void SetMinValue()
	{
		Slider.SetValue(0);
	}

	void ValueChanged( int value ) {
		OnValueChanged();
	}

	void ValueChanged( long value ) {
		OnValueChanged();
	}
	
	void OnValueChanged() {
		int sliderValue = (int)Slider.GetSliderAbsoluteValue();
		if (currentCount != sliderValue) {
			currentCount = sliderValue;
			if (Callback != null) {
				Callback(new KeyValuePair<string,int>(Unit.name, currentCount));
			}
		}
	}
}
