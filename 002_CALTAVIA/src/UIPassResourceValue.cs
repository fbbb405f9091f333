/*
 * Polls a slider each frame and, when its absolute value differs from the last one seen, stores it
 * and calls Callback with this component and the new value, so one handler can serve several
 * sliders. Setup records the start value so that value does not fire.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;

public class UIPassResourceValue : MonoBehaviour {

	public UILabeledSlider Slider;
	public Action<KeyValuePair<UIPassResourceValue,long>> Callback;

	private long CurrentValue;

	// Use this for initialization
	void Start () {
		
	}
	
	public void Setup(Action<KeyValuePair<UIPassResourceValue,long>> callback)
	{
		Callback = callback;
		CurrentValue = Slider.GetSliderAbsoluteValue();
	}
	
	// Update is called once per frame
	void Update () {
		if (CurrentValue != Slider.GetSliderAbsoluteValue()) {
			OnValueChanged();
		}
	}

	private void OnValueChanged()
	{
		CurrentValue = Slider.GetSliderAbsoluteValue();

		if (Callback != null) {
			Callback(new KeyValuePair<UIPassResourceValue, long>(this, CurrentValue));
		}
	}
}
