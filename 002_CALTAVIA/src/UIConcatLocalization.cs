/*
 * Fills the label on the same object, at Start, with one line per localization key. Each line is
 * Prefix followed by the localized text, and every line, including the last, ends in a newline.
 */
using UnityEngine;

public class UIConcatLocalization : MonoBehaviour
{
    public string[] Keys;

    public string Prefix;

    private UILabel Label;

    private void Start()
    {
        this.Label = base.GetComponent<UILabel>();
        this.Label.text = string.Empty;
        foreach (string key in this.Keys)
        {
            this.Label.text += string.Format("{0}{1}\n", this.Prefix, GarnetecLocalization.GetFormattedValue(key));
        }
    }
}
