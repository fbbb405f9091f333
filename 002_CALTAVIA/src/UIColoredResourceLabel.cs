/*
 * Writes a signed number into a label and, when Colorize is set, tints it with NGUI color tags:
 * red with " - " for negatives, green with " + " for positives and grey "0" for zero.
 * FormatAsCurrency chooses currency or plain number formatting for the magnitude. DefaultColor
 * records the label's color at Start.
 */
using UnityEngine;
using Logger = DisableLogging.Logger;

public class UIColoredResourceLabel : MonoBehaviour
{
	public bool FormatAsCurrency;

	public bool Colorize = true;

	public UILabel Label;

	[HideInInspector]
	public Color DefaultColor;

	private void Start()
	{
		// If no label is assigned in the inspector, the one on the same object is used.
		if (Label == null)
		{
			Label = GetComponent<UILabel>();
		}
		DefaultColor = Label.color;
	}

	public void SetValue(int value, string prefix = "")
	{
		string text = string.Empty;
		if (Colorize)
		{
			// The sign goes into the text and the magnitude is formatted separately. Example:
			// SetValue(-250, "Cost") gives "[af1c08]Cost - " plus the formatted 250 and "[-]".
			if (value < 0)
			{
				if (FormatAsCurrency)
				{
					text = string.Format("[af1c08]{0} - {1}[-]", prefix, NumberFormatter.Currency(value * -1));
				}
				else
				{
					text = string.Format("[af1c08]{0} - {1}[-]", prefix, NumberFormatter.Number(value * -1));
				}
			}
			else if (value > 0)
			{
				if (FormatAsCurrency)
				{
					text = string.Format("[688816]{0} + {1}[-]", prefix, NumberFormatter.Currency(value));
				}
				else
				{
					text = string.Format("[688816]{0} + {1}[-]", prefix, NumberFormatter.Number(value));
				}
			}
			else
			{
				// Zero is written as a plain grey "0" without the prefix.
				text = "[aaaaaa]0[-]";
			}
		}
		else if (FormatAsCurrency)
		{
			text = string.Format("{0} {1}", prefix, NumberFormatter.Currency(value));
		}
		else
		{
			// Uncolored plain numbers are written without the prefix.
			text = NumberFormatter.Number(value);
		}
		if (Label != null)
		{
			Label.text = text;
		}
		else
		{
			Logger.LogError("Label==null. This should never happen!");
		}
	}
}
