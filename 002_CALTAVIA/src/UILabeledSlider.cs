/*
 * Maps a slider fraction onto a whole-number Value between MinValue and MaxValue. An optional cap
 * limits how far Value may rise in one change. Each change is announced to the object's components
 * through a ValueChanged message, and values can come from dragging, SetValue or the numpad.
 */
using UnityEngine;
using System;

public class UILabeledSlider : MonoBehaviour {
	public UISlider Slider;
	public UILabel SliderLabel;
	public UILabel SliderMaxLabel;
	public UISprite DynamicButtonBackground;
	public UISprite Icon;

	public long MaxValue;
	public long MinValue;

	public long Value;

	public bool Capped = false;

	/// <summary>
	/// Room still free while Capped; when it is zero or negative, Value is pulled back by it.
	/// </summary>
	public long CapLeft;

	private long PreviousValue;

	void Start() {
		this.Slider.onDragFinished += this.CheckCap;
		EventDelegate.Add(this.Slider.onChange, this.SliderValueChanged);
	}

	public long GetSliderAbsoluteValue() {
		// Example: MaxValue 200 and slider 0.4325 give 86.5, rounded to 87, then raised to
		// MinValue if that is higher.
		return Math.Max (MinValue, (long) Math.Round (MaxValue * this.Slider.value, MidpointRounding.AwayFromZero));
	}

	public void SetIcon (string spriteName) {
		this.Icon.spriteName = spriteName;
	}

	public void SliderValueChanged() {
		long v = this.GetSliderAbsoluteValue ();

		// Decreases are always applied, cap or not.
		if (v < Value) {
			this.Value = this.GetSliderAbsoluteValue ();
			DynamicButtonBackground.fillAmount = Slider.value;
		}

		// With no room left, Value drops by CapLeft, never below 0, and the slider is moved to
		// match.
		if (Capped && CapLeft <= 0 && MaxValue > 0) {
			// reset value to the maximum amount possible - fixed maxvalue was too big
			Value = Math.Max(0, Value + CapLeft);

			Slider.value = (float) ((double) Value / (double) MaxValue);
		} else if (!Capped || CapLeft >= (v - PreviousValue)) {
			this.Value = this.GetSliderAbsoluteValue ();
			DynamicButtonBackground.fillAmount = Slider.value;
		} else {
			// A rise past the cap stops at the capacity left, and the slider is moved there too.
			SetValue(PreviousValue + CapLeft);
		}

		SliderLabel.text = NumberFormatter.Currency (Value);

		if (SliderMaxLabel != null) {
			SliderMaxLabel.text = NumberFormatter.Currency(MaxValue);
		}

		// Baseline for measuring the next rise against the cap.
		PreviousValue = this.Value;

		// notify someone about change
		this.SendMessage("ValueChanged", this.Value, SendMessageOptions.DontRequireReceiver);
	}

	public void SetValue(long newValue) {
		// A MaxValue of 0 maps to fraction 0.
		double p = MaxValue != 0 ? newValue / (double) MaxValue : 0;
		// Does nothing when neither the position nor the value changes.
		if (p != Slider.value || Value != newValue) {
			this.Slider.value = (float) p;
			this.Value = newValue;

			this.SliderValueChanged();
		}
	}

	void CheckCap() {
		if (Capped) {
			// After a drag ends, a negative CapLeft lowers Value without moving the slider.
			if (CapLeft < 0) {
				Value += CapLeft;
			}
		}
	}

	void OnNumpadValue(long newValue) {
		DisableLogging.Logger.Log ("Received value from numpad: " + newValue);
		this.SetValue(newValue);
	}

	public void ShowNumpad() {
		UIViewManager.Instance.ShowNumpad (OnNumpadValue, MaxValue);
	}
}
