/*
 * Drives the email/password login form. It trims and checks the input locally, disables the
 * buttons, and calls Handler.Login or Handler.Forgot through UISelectLoginProvider.WatchBusy. The
 * result callbacks re-enable the buttons and then either show an error, show a confirmation
 * message, or close the form through the parent provider. Preset resets the fields and chooses
 * between normal and revalidate mode.
 */
using System;
using UnityEngine;

public class GarnetecConnectLoginComponent : MonoBehaviour {
	public UIButton CancelButton;
	public UIButton LoginButton;
	public UIButton ForgotButton;
	public UIInput EmailInput;
	public UIInput PasswordInput;
	public UILabel ErrorLabel;
	public UILabel DescriptionLabel;

    /// <summary>
    /// Looked up on every access, so it always refers to the surviving singleton.
    /// </summary>
    public GarnetecConnectHandler Handler { get { return GarnetecConnectHandler.Instance; } }

    public void Preset(string emailPreset) {
		EmailInput.value = (emailPreset != null) ? emailPreset : string.Empty;
		PasswordInput.value = string.Empty;
		ErrorLabel.text = string.Empty;

		// A non-empty preset email means an existing account must sign in again, so the email
		// field is locked in the revalidate layout.
		bool revalidate = !string.IsNullOrEmpty(emailPreset);
		InitializeForm(revalidate);
	}

    public void InitializeForm(bool revalidateSession) {
        if(revalidateSession) {
            DescriptionLabel.text = GarnetecLocalization.GetFormattedValue("ui.ffconnect.revalidate");
            // Darkening the sprite and disabling the collider stops the field from being clicked
            // or edited; the else branch restores both.
            EmailInput.GetComponent<UISprite>().color = Color.black;
            EmailInput.GetComponent<BoxCollider>().enabled = false;
        } else {
            DescriptionLabel.text = GarnetecLocalization.GetFormattedValue("ui.ffconnect.login.description");
            EmailInput.GetComponent<UISprite>().color = Color.white;
            EmailInput.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void OnCancelButton() {
		// Passing true tells the parent provider that this form was closed as cancelled.
		GetComponentInParent<UISelectLoginProvider>().PopComponent(gameObject, true);
    }

    public void OnLoginButton() {
        string email = EmailInput.value.Trim();
        // The password is trimmed too, so leading or trailing spaces never reach the server.
        string passw = PasswordInput.value.Trim();
        if(validate(email, passw)) {
            // The buttons stay disabled until OnLoginResult runs, which prevents a second request
            // while the first is pending.
            LoginButton.isEnabled = false;
            CancelButton.isEnabled = false;
            ForgotButton.isEnabled = false;
            ErrorLabel.text = string.Empty;
            Handler.Login(email, passw, UISelectLoginProvider.WatchBusy<GarnetecConnectHandler.LoginResult>(OnLoginResult));
        }
    }

    public void OnForgotButton() {
        string email = EmailInput.value.Trim();
        if(validate(email)) {
            LoginButton.isEnabled = false;
            CancelButton.isEnabled = false;
            ForgotButton.isEnabled = false;
            ErrorLabel.text = string.Empty;
            // Uses the same fallback and lowercasing as the Accept-Language header in Request.
            string locale = I2.Loc.LocalizationManager.CurrentLanguageCode;
            if(string.IsNullOrEmpty(locale)) {
                locale = "en";
            } else {
                locale = locale.ToLower();
            }
            Handler.Forgot(email, locale, UISelectLoginProvider.WatchBusy<GarnetecConnectHandler.ForgotResult>(OnForgotResult));
        }
    }

    /// <summary>
    /// Forgot only needs the email, so the password is not checked here.
    /// </summary>
    private bool validate(string email) {
        ErrorLabel.text = string.Empty;

        bool valid = true;
        if(!GarnetecConnectSignupComponent.EmailRegex.IsMatch(email)) {
            ErrorLabel.text = GarnetecLocalization.GetFormattedValue("ui.ffconnect.error.invalid_email");
            valid = false;
        }

        return valid;
    }

    private bool validate(string email, string passw) {
		ErrorLabel.text = string.Empty;

		// Both checks always run, so both messages can appear together, joined by a single space.
		bool valid = true;
        if(!GarnetecConnectSignupComponent.EmailRegex.IsMatch(email)) {
			ErrorLabel.text = GarnetecLocalization.GetFormattedValue("ui.ffconnect.error.invalid_email");
            valid = false;
        }

        if(string.IsNullOrEmpty(passw)) {
            if(ErrorLabel.text != string.Empty) {
                ErrorLabel.text += " ";
            }

            ErrorLabel.text += GarnetecLocalization.GetFormattedValue("ui.ffconnect.error.invalid_password");
            valid = false;
        }

		return valid;
	}

    private void OnForgotResult(GarnetecConnectHandler.ForgotResult result, GarnetecConnectHandler.Error error) {
        LoginButton.isEnabled = true;
        CancelButton.isEnabled = true;
        ForgotButton.isEnabled = true;

        if(error != null) {
            // The raw server error code, such as a parse failure code or a server error name, is
            // formatted by the provider for display.
            ErrorLabel.text = UISelectLoginProvider.FormatError(error.error);
        } else {
            // On success the form stays open; only an informational message is shown.
            UISelectLoginProvider.ShowMessage(GarnetecLocalization.GetFormattedValue("ui.ffconnect.forgot.title"), GarnetecLocalization.GetFormattedValue("ui.ffconnect.forgot.body"), GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.ok"));
        }
    }

    private void OnLoginResult(GarnetecConnectHandler.LoginResult result, GarnetecConnectHandler.Error error) {
        LoginButton.isEnabled = true;
        CancelButton.isEnabled = true;
        ForgotButton.isEnabled = true;

        if(error != null) {
            ErrorLabel.text = UISelectLoginProvider.FormatError(error.error);
        } else {
            // By this point Handler.Login has stored the token and raised OnLogin, so any waiting
            // DoWithSession or DoSignup callback has already run.
            GetComponentInParent<UISelectLoginProvider>().PopComponent(gameObject, false);
        }
    }
}
