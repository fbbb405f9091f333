/*
 * Account-creation view that shows errors, toggles a waiting indicator and captures the entered
 * account name for a request.
 */
using UnityEngine;


public class UIAccountCreationView : UIView
{
    public UIInput InputField;
    public GameObject WaitingIndicator;
    public UILabel ErrorLabel;
    [HideInInspector]
    public string RequestAccountname = string.Empty;
    public void SetErrorMessage(string message)
    {
        // The label is enabled but never hidden again here.
        ErrorLabel.enabled = true;
        ErrorLabel.text = message;
    }
    public void SetBusy()
    {
        WaitingIndicator.SetActive(true);
    }
    public void SetIdle()
    {
        WaitingIndicator.SetActive(false);
    }
    public void SetRequestAccountname()
    {
        RequestAccountname = InputField.value;
    }
}
