using System;
using UnityEngine;

/// <summary>
/// Keeps the sum of the UILabeledSliders below this object at or under TotalCap. When it has to
/// lower a slider, the sliders raised last are lowered first, and OnFFSliderGroupsConstraintKickedIn
/// is sent to this object.
/// </summary>
public class FFSliderGroupConstraint : MonoBehaviour
{
    public long TotalCap;

    private UILabeledSlider[] Sliders;
    private long[] LastValues;

    void Start()
    {
        ReInit();
    }

    /// <summary>
    /// Collects the sliders again; call it after sliders were added or removed.
    /// </summary>
    public void ReInit()
    {
        Sliders = GetComponentsInChildren<UILabeledSlider>(true);
        LastValues = new long[Sliders.Length];
        for (int i = 0; i < Sliders.Length; i++)
        {
            LastValues[i] = Sliders[i].Value;
        }
    }

    void Update()
    {
        if (Sliders == null)
        {
            return;
        }

        long excess = -TotalCap;
        foreach (UILabeledSlider slider in Sliders)
        {
            if (slider != null)
            {
                excess += slider.Value;
            }
        }

        bool kickedIn = false;
        for (int pass = 0; pass < 2 && excess > 0; pass++)
        {
            for (int i = Sliders.Length - 1; i >= 0 && excess > 0; i--)
            {
                UILabeledSlider slider = Sliders[i];
                if (slider == null || (pass == 0 && slider.Value <= LastValues[i]))
                {
                    continue;
                }

                long cut = Math.Min(excess, slider.Value - slider.MinValue);
                if (cut > 0)
                {
                    slider.SetValue(slider.Value - cut);
                    excess -= cut;
                    kickedIn = true;
                }
            }
        }

        for (int i = 0; i < Sliders.Length; i++)
        {
            if (Sliders[i] != null)
            {
                LastValues[i] = Sliders[i].Value;
            }
        }

        if (kickedIn)
        {
            SendMessage("OnFFSliderGroupsConstraintKickedIn", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
