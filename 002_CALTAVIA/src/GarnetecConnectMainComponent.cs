/*
 * Account-connection screen. It shows signup and login buttons, or logout and change buttons,
 * depending on GameApi.IsGarnetecConnected. It obtains a token through the handler's DoWithSession
 * or DoSignup and passes it to GameApi.GarnetecConnect, showing dialogs for the "assigned" and
 * "unconfirmed" errors. Subscriptions to GameApi are made in Start and removed in OnDestroy. A
 * connect event triggers a profile fetch and a button refresh, and the profile event pushes the
 * email into the handler and the status label.
 */
using UnityEngine;

public class GarnetecConnectMainComponent : MonoBehaviour {
	public UIButton SignupButton;
	public UIButton LoginButton;
	public UIButton LogoutButton;
    public UIButton ChangeButton;
    public UIButton CancelButton;
	public UILabel TitleLabel;
    public UILabel StatusLabel;

	void Start() {
        // Paired with the removal in OnDestroy, so a destroyed screen is not called by GameApi.
        GameApi.Instance.OnGarnetecProfile += OnGarnetecProfile;
        GameApi.Instance.OnGarnetecConnect += OnFarflutConnect;
    }

    void OnDestroy() {
        GameApi.Instance.OnGarnetecProfile -= OnGarnetecProfile;
        GameApi.Instance.OnGarnetecConnect -= OnFarflutConnect;
    }

    /// <summary>
    /// After a connect, the profile is requested and the buttons switch to the connected layout.
    /// </summary>
    private void OnFarflutConnect(string t) {
        GameApi.Instance.GetGarnetecProfile();
        UpdateButtons();
    }
    /// <summary>
    /// The profile arrives asynchronously after GetGarnetecProfile, so the status label may update
    /// after UpdateButtons has cleared it.
    /// </summary>
    private void OnGarnetecProfile(string id, string email) {
        GarnetecConnectHandler.Instance.SetProfile(id, email);
        DisableLogging.Logger.Log("Connected as: "+id +"<"+email+">");
        StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.garnetec.connected.email", email);
    }

    void OnEnable() {
        UpdateButtons();
    }

    private void UpdateButtons() {
        if(GameApi.Instance.IsGarnetecConnected) {
            // Cleared here and filled in later by OnGarnetecProfile once the profile arrives.
            StatusLabel.text = string.Empty;

            SignupButton.gameObject.SetActive(false);
            LoginButton.gameObject.SetActive(false);
            LogoutButton.gameObject.SetActive(true);
            ChangeButton.gameObject.SetActive(true);

            GameApi.Instance.GetGarnetecProfile();
        }else{
            // Not connected: only the connect hint is shown, and logout and change are hidden.
            StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.garnetec.connect.body");

            SignupButton.gameObject.SetActive(true);
            LoginButton.gameObject.SetActive(true);
            LogoutButton.gameObject.SetActive(false);
            ChangeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The default true discards any cached token and always opens the login dialog; the
    /// unconfirmed retry passes false so a still-valid token is reused.
    /// </summary>
    public void DoLogin(bool reset = true) {
        GarnetecConnectHandler.Instance.DoWithSession(reset, OnGarnetecSession);
    }

    private void OnGarnetecSession(string garnetecToken) {
        // A null token means the user cancelled the dialog, so nothing is sent.
        if(garnetecToken != null) {
            var request = UISelectLoginProvider.WatchBusy(GameApi.Instance.GarnetecConnect(garnetecToken));
            request.OnFinished += (success) => {
                if(!success) {
                    string err = request.Error;
                    if(err != null) {
                        // Only "assigned" and "unconfirmed" produce a dialog; other errors and
                        // success take no action here.
                        switch(err) {
                            case "assigned": {
                                    UISelectLoginProvider.ShowMessage(GarnetecLocalization.GetFormattedValue("ui.garnetec.assigned.title"), GarnetecLocalization.GetFormattedValue("ui.garnetec.assigned.body"), GarnetecLocalization.GetFormattedValue("ui.button.ok"));
                                    break;
                                }
                            case "unconfirmed": {
                                    // show confirm window and ask for login again
                                    UISelectLoginProvider.ShowConfirmEmail((cancelled) => {
                                        if(!cancelled) {
                                            DoLogin(false);
                                        }
                                    });
                                    break;
                                }
                        }
                    }
                }
            };
        }
    }

    public void OnSignupButton() {
        GarnetecConnectHandler.Instance.DoSignup(OnGarnetecSession);
    }

    public void OnLoginButton() {
        DoLogin();
    }

	public void OnLogoutButton() {
		// SetProfile(null, null) also clears the email that the login dialog would otherwise
		// prefill.
		ClientPlatform.StorageSet("logout", 1);
		GarnetecConnectHandler.Instance.SetProfile(null, null);
        UIViewManager.Instance.ResetFeatured();
        GameApi.Instance.Client.Connection.SendRaw("quit");
    }

    public void OnChangeButton() {
        // No callback is passed, so nothing here reacts when the change dialog closes.
        UISelectLoginProvider.ShowChangeEmail(null);
    }

    public void OnCancelButton() {
        GetComponentInParent<UISelectLoginProvider>().PopComponent(gameObject, true);
    }
}
