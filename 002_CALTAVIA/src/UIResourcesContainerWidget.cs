/*
 * Writes formatted resource amounts into a fixed array of labels, all tinted with one color on
 * Start. Values arrive either as whole arrays matched by position or as a single value matched by
 * resource type.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using System;


/// <summary>
/// Resource container. Add values to labels.
/// </summary>
public class UIResourcesContainerWidget : MonoBehaviour {

    public Color Color;
    public UILabel[] Labels;
    public UILabel Title;
    public UILabel Extra;

	// Use this for initialization
	void Start () {
		foreach (UILabel label in Labels) {
            label.color = Color;
        }
	}

    public void SetValues(int[] values)
    {
        // Only the first min(values, labels) entries are written; with 3 values and 5 labels,
        // labels 0 to 2 change and labels 3 and 4 keep their text.
        for(int x = Math.Min(values.Length, Labels.Length) - 1; x >= 0; x--)
        {
            Labels[x].text = NumberFormatter.Currency(values[x]);
        }
    }

    public void SetValues(long[] values)
    {
        for (int x = Math.Min(values.Length, Labels.Length) - 1; x >= 0; x--)
        {
            Labels[x].text = NumberFormatter.Currency(values[x]);
        }
    }

    public void SetNegativeValues(long[] values)
    {
        for (int x = Math.Min(values.Length, Labels.Length) - 1; x >= 0; x--)
        {
            // Each value is negated before formatting, so a cost of 50 shows as -50.
            Labels[x].text = NumberFormatter.Currency(-values[x]);
        }
    }

    public void SetValue(ResourceType type, long value)
    {
        // The long is cast to int, so a value outside the int range does not keep its value.
        SetValue(type, (int)value);
    }

    public void SetValue(ResourceType type, int value)
    {
        UILabel label = null;
        // TYPE_1 to TYPE_5 map to Labels[0] to Labels[4], so Labels needs five entries for TYPE_5;
        // any other type leaves label null and nothing is written.
        switch(type)
        {
            case ResourceType.TYPE_1:
                label = Labels[0];
                break;

            case ResourceType.TYPE_2:
                label = Labels[1];
                break;

            case ResourceType.TYPE_3:
                label = Labels[2];
                break;

            case ResourceType.TYPE_4:
                label = Labels[3];
                break;

            case ResourceType.TYPE_5:
                label = Labels[4];
                break;
        }

        if(label != null)
        {
            label.text = NumberFormatter.Currency(value);
        }
    }
}
