/*
 * Asks the user to confirm their email, with a Resend button that requests a new confirmation mail
 * for the current session. OK pops the panel with false and Cancel with true; a resend failure
 * shows its error in ErrorLabel, and a successful resend shows a message with only an OK button.
 */
using UnityEngine;

public class GarnetecConnectConfirmEmailComponent : MonoBehaviour
{
    public UIButton CancelButton;

    public UIButton OkButton;

    public UIButton ResendButton;

    public UILabel ErrorLabel;

    public void Init()
    {
        ErrorLabel.text = string.Empty;
    }

    public void OnOkButton()
    {
        GetComponentInParent<UISelectLoginProvider>().PopComponent(this.gameObject, false);
    }

    public void OnCancelButton()
    {
        GetComponentInParent<UISelectLoginProvider>().PopComponent(this.gameObject, true);
    }

    public void OnResendButton()
    {
        // Clears the previous error so only the latest attempt's outcome is shown.
        ErrorLabel.text = string.Empty;

        GarnetecConnectHandler.Instance.DoWithSession(false, sessionToken =>
        {
            // Without a session nothing is sent and no error is shown.
            if (sessionToken != null)
            {
                GarnetecConnectHandler.Instance.ResendConfirmationMail(sessionToken,
                    HandleResendResult);
            }
        });
    }

    private void HandleResendResult(GarnetecConnectHandler.StatusResult result, GarnetecConnectHandler.Error error)
    {
        if (error != null)
        {
            ErrorLabel.text = UISelectLoginProvider.FormatError(error.error);
        }
        else
        {
            // The null cancel text hides the cancel button, and the null callback means dismissing
            // the message leaves this panel open.
            UISelectLoginProvider.ShowMessage(GarnetecLocalization.GetFormattedValue("ui.ffconnect.re_sent.title"),
                GarnetecLocalization.GetFormattedValue("ui.ffconnect.activate.description"),
                GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.ok"),
                null,
                null);
        }
    }
}
