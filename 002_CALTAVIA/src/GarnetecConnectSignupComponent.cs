/*
 * Account-creation form. It checks the email format, the minimum password length and that both
 * passwords match, then calls Handler.Signup, which creates the account and logs in. A server
 * error code is mapped to a localization key, falling back to a general message. EmailRegex is
 * also used by the login form.
 */
using System;
using UnityEngine;

public class GarnetecConnectSignupComponent : MonoBehaviour {
    /// <summary>
    /// Case-insensitive: a run of allowed local-part characters, @, then dot-separated labels of
    /// letters, digits and hyphens. For example "a.b@x-y.com" and "a@b" match, while "a@b..c" fails
    /// on the empty label.
    /// </summary>
    public static System.Text.RegularExpressions.Regex EmailRegex = new System.Text.RegularExpressions.Regex(@"^[a-z0-9!#$%&'*+/=?^_`{|}~.-]+@[a-z0-9-]+(\.[a-z0-9-]+)*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

	/// <summary>
	/// Compared against the trimmed password length.
	/// </summary>
	public int PasswordMinLength;
    public UIButton CancelButton;
    public UIButton SignupButton;
    public UIInput EmailInput;
	public UIInput PasswordInput;
	public UIInput PasswordInput2;
	public UILabel ErrorLabel;

	public GarnetecConnectHandler Handler { get { return GarnetecConnectHandler.Instance; } }

	/// <summary>
	/// Unity also calls a method named Reset in the editor when the component is added or reset.
	/// </summary>
	public void Reset() {
		EmailInput.text = string.Empty;
		PasswordInput.text = string.Empty;
		PasswordInput2.text = string.Empty;
		ErrorLabel.text = string.Empty;
	}

	public void OnSignupButton() {
		string email = EmailInput.value.Trim();
		string passw = PasswordInput.value.Trim();
		string passw2 = PasswordInput2.value.Trim();

		if(Validate(email, passw, passw2)) {
            CancelButton.isEnabled = false;
            SignupButton.isEnabled = false;
            string locale = I2.Loc.LocalizationManager.CurrentLanguageCode;
            if(string.IsNullOrEmpty(locale)) {
				locale = "en";
			}else{
				locale = locale.ToLower();
			}
			Handler.Signup(email, passw, locale, UISelectLoginProvider.WatchBusy<GarnetecConnectHandler.LoginResult>(OnSignup));
		}
    }

	private void OnSignup(GarnetecConnectHandler.LoginResult result, GarnetecConnectHandler.Error error) {
        CancelButton.isEnabled = true;
        SignupButton.isEnabled = true;
        if(error != null) {
			// An error code X becomes key "ui.ffconnect.error.X"; codes without a localized entry
			// show the general message.
			string formatted = "ui.ffconnect.error." + error.error;
			if(!GarnetecLocalization.HasKey(formatted)) {
				formatted = "ui.ffconnect.error.general";
			}
            ErrorLabel.text = GarnetecLocalization.GetFormattedValue(formatted);
		} else {
            // Signup has already logged in, so the token is stored and OnLogin has fired before
            // the form closes.
            GetComponentInParent<UISelectLoginProvider>().PopComponent(gameObject, false);
		}
    }

	public void OnCancelButton() {
        GetComponentInParent<UISelectLoginProvider>().PopComponent(gameObject, true);
    }

	private bool Validate(string email, string password, string password2) {
		ErrorLabel.text = string.Empty;

		bool valid = true;
		if(!EmailRegex.IsMatch(email)) {
			ErrorLabel.text = GarnetecLocalization.GetFormattedValue("ui.ffconnect.error.invalid_email");
			valid = false;
		}if(password.Length < PasswordMinLength) {
            if(ErrorLabel.text != string.Empty) {
                ErrorLabel.text += " ";
            }

            ErrorLabel.text += GarnetecLocalization.GetFormattedValue("ui.ffconnect.error.invalid_password");
            valid = false;
        } else if(password2 != password) {
            if(ErrorLabel.text != string.Empty) {
                ErrorLabel.text += " ";
            }

            ErrorLabel.text += GarnetecLocalization.GetFormattedValue("ui.ffconnect.error.password_missmatch");
            valid = false;
        }

		return valid;
	}
}
