/*
 * Lets a user submit a new email address: the trimmed input is checked against the signup email
 * pattern, then a session is obtained and the change is sent in the user's language. Both buttons
 * stay disabled from submission until a session failure or the server's reply. On success a
 * confirmation message is shown and, once the user acknowledges it, the panel is popped; on
 * failure the error appears in ErrorLabel.
 */
using UnityEngine;
using I2.Loc;
using System;
using System.Net.Mime;

public class GarnetecConnectChangeEmailComponent : MonoBehaviour
{
    public UIButton CancelButton;

    public UIButton SubmitButton;

    public UIInput EmailInput;

    public UILabel ErrorLabel;

    public void Init()
    {
        ErrorLabel.text = string.Empty;

        EmailInput.value = string.Empty;
    }

    public void OnSubmitButton()
    {
        string email = EmailInput.value.Trim();

        // validate also writes the error text, so an invalid address leaves the buttons enabled
        // and shows the message.
        if (validate(email))
        {
            // Disabling both buttons prevents duplicate submissions while the request is pending.
            CancelButton.isEnabled = false;
            SubmitButton.isEnabled = false;

            GarnetecConnectHandler.Instance.DoWithSession(false, sessionToken =>
                {
                    // A null token means no session could be obtained; the buttons are re-enabled
                    // so the user can retry.
                    if (sessionToken == null)
                    {
                        CancelButton.isEnabled = true;
                        SubmitButton.isEnabled = true;
                        return;
                    }
                    
                    string lang = LocalizationManager.CurrentLanguageCode;

                    // Falls back to "en" when no language is set; otherwise a code such as "DE" is
                    // sent as "de".
                    if (string.IsNullOrEmpty(lang))
                    {
                        lang = "en";
                    }
                    else
                    {
                        lang = lang.ToLower();
                    }
                    
                    GarnetecConnectHandler.Instance.ChangeEmail(sessionToken, email, lang,
                        UISelectLoginProvider.WatchBusy<GarnetecConnectHandler.StatusResult>(OnEmailChanged));
                });
        }
    }

    public void OnCancelButton()
    {
        // Passing true here, unlike the success path's false, distinguishes cancelling from
        // completing.
        GetComponentInParent<UISelectLoginProvider>().PopComponent(this.gameObject, true);
    }

    private void OnEmailChanged(GarnetecConnectHandler.StatusResult result, GarnetecConnectHandler.Error error)
    {
        // Re-enabled before checking the result, so both success and error paths leave the buttons
        // usable.
        CancelButton.isEnabled = true;
        SubmitButton.isEnabled = true;

        if (error != null)
        {
            ErrorLabel.text = UISelectLoginProvider.FormatError(error.error);
        }
        else
        {
            UISelectLoginProvider.ShowMessage(
                GarnetecLocalization.GetFormattedValue("ui.ffconnect.change_sent.title"),
                GarnetecLocalization.GetFormattedValue("ui.ffconnect.change_sent.body"),
                GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.ok"),
                null,
                (ok) =>
                {
                    GetComponentInParent<UISelectLoginProvider>().PopComponent(this.gameObject, false);
                });
        }
    }

    private bool validate(string email)
    {
        // Clears any earlier message so a now-valid address does not keep showing an old error.
        ErrorLabel.text = string.Empty;

        bool valid = true;

        if (!GarnetecConnectSignupComponent.EmailRegex.IsMatch(email))
        {
            ErrorLabel.text = GarnetecLocalization.GetFormattedValue("ui.ffconnect.error.invalid_email");

            valid = false;
        }

        return valid;
    }
}
