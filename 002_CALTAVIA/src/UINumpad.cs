/*
 * Numeric keypad dialog that builds a number digit by digit and passes it to a one-shot callback
 * on Submit. A MaxValue of -1 means no limit.
 */
using CALTAVIA.Network.Messages;
using System;
using UnityEngine;

public class UINumpad : MonoBehaviour
{
    public UILabel ValueLabel;

    public UIButton OkayButton;

    public Int64 Value = 0;

    public Int64 MaxValue = 500;

    public Action<Int64> CurrentDelegate;


    public Color DefaultColor;

    void Start()
    {
    }

    /// <summary>
    /// Any value above a set limit turns the label red and disables OK.
    /// </summary>
    private void SetValue(Int64 value)
    {
        Value = value;
        ValueLabel.text = Value.ToString();

        if (MaxValue != -1 && Value > MaxValue)
        {
            OkayButton.isEnabled = false;
            ValueLabel.color = Color.red;
        }
        else
        {
            OkayButton.isEnabled = true;
            ValueLabel.color = DefaultColor;
        }
    }

    /// <summary>
    /// Appends a digit through string form, so 12 plus "3" becomes 123. Input stops once the value
    /// already exceeds the limit.
    /// </summary>
    public void AddNumber(string stringValue)
    {
        if (MaxValue != -1 && Value > MaxValue)
        {
            return;
        }

        var v = Convert.ToString(Value);
        v += stringValue;
        SetValue(Convert.ToInt64(v));
    }

    /// <summary>
    /// Drops the last digit, so 123 becomes 12; a single digit becomes 0.
    /// </summary>
    public void RemoveLastNumber()
    {
        var v = Convert.ToString(Value);

        if (v.Length > 1)
        {
            v = v.Remove(v.Length - 1);
        }
        else
        {
            v = "0";
        }

         SetValue(Convert.ToInt64(v));
    }

    /// <summary>
    /// The callback is cleared after its call, so a second Submit does not report again.
    /// </summary>
    public void Submit()
    {
        if (CurrentDelegate != null)
        {
            CurrentDelegate(Value);
            CurrentDelegate = null;
        }

        GetComponent<UIView>().Hide();
    }

    public void Initialize(Action<Int64> delegateAction, Int64 maxValue)
    {
        CurrentDelegate = delegateAction;
        SetValue(0);
        MaxValue = maxValue;
    }
}
