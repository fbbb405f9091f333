/*
 * Field that shows a number and opens the numpad when selected, storing and displaying the
 * submitted value.
 */
using System;
using UnityEngine;

public class UINumpadInput : MonoBehaviour
{
    public Int64 Value = 0;

    public UILabel ValueLabel;

    public Int64 MaxValue;

    void Start()
    {
        ValueLabel.text = Value.ToString();
    }

    /// <summary>
    /// The max value is passed on, so the numpad enforces it.
    /// </summary>
    void OnSelect()
    {
        UIViewManager.Instance.ShowNumpad(OnInput, MaxValue);
    }

    void OnInput(Int64 newValue)
    {
        Value = newValue;
        ValueLabel.text = Value.ToString();
    }
}
