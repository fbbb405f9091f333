/*
 * Yes/no dialog that fills its labels through Initialize and reports the choice once to the stored
 * callback.
 */
using System;
using UnityEngine;

public class UIModalConfirmation : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel TextLabel;

    public UILabel ConfirmLabel;
    public UILabel DeclineLabel;

    public Action<bool> Delegate;

    public void Initialize(string title, string body, Action<bool> actionDelegate)
    {
        TitleLabel.text = title;
        TextLabel.text = body;
        Delegate = actionDelegate;
    }

    /// <summary>
    /// The confirm and decline labels are optional on a prefab, so each is written only when
    /// assigned.
    /// </summary>
    public void Initialize(string title, string body, string confirmText, string declineText, Action<bool> actionDelegate)
    {
        TitleLabel.text = title;
        TextLabel.text = body;

        if (ConfirmLabel != null)
        {
            ConfirmLabel.text = confirmText;
        }

        if (DeclineLabel != null)
        {
            DeclineLabel.text = declineText;
        }

        Delegate = actionDelegate;
    }

    /// <summary>
    /// Hides the dialog before calling the callback, so a callback that opens another dialog is not
    /// left behind this one.
    /// </summary>
    public void Confirm()
    {
        GetComponent<UIView>().Hide();
        Delegate(true);
    }

    public void Cancel()
    {
        GetComponent<UIView>().Hide();
        Delegate(false);
    }
}
