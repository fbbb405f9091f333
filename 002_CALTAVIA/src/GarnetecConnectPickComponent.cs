using Facebook.Unity;
using CALTAVIA;
using CALTAVIA.Network.Rpc;
using CALTAVIA.Network.Rpc.Handler;
using FF.Unity.Converter;
using MafiaEmpire.Network.Rpc;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GarnetecConnectPickComponent : MonoBehaviour {
	public GameObject PickGarnetec;
    public GameObject PickFacebook;
    /// <summary>
    /// Parallel to LocalStorageNames and LocalCredentialStorage: index i in each refers to the same
    /// stored login.
    /// </summary>
    public GameObject[] PickLocal;

    public UIGrid Grid;

    private CredentialStorage[] CredentialStorages;
    public string[] LocalStorageNames;

    private string signupTokenValue;
    private CredentialStorage SelectedCredentialStorage;
    private CredentialStorage GarnetecCredentialStorage;
    private CredentialStorage FacebookCredentialStorage;
    private CredentialStorage[] LocalCredentialStorage;

    public CredentialStorage GetSelectedCredentialStorage() {
        return SelectedCredentialStorage;
    }
	public string GetSignupTokenValue() {
		return signupTokenValue;
	}

	/// <summary>
	/// Must be called before the component is enabled, since OnEnable iterates CredentialStorages.
	/// </summary>
	public void Init(CredentialStorage[] credentialStorages) {
		CredentialStorages = credentialStorages;
        SelectedCredentialStorage = null;
        LocalCredentialStorage = null;
    }

    void OnEnable () {
        PickGarnetec.SetActive(true);
		PickFacebook.SetActive(true);
		foreach(var view in PickLocal) { view.SetActive(false); }

        // Rebuilt on every enable, so entries from a previous showing never survive; only storages
        // with credentials fill a slot.
        LocalCredentialStorage = new CredentialStorage[LocalStorageNames.Length];

		foreach(CredentialStorage credentialStorage in CredentialStorages) {
			// Exact type comparison, so subclasses of these storage types are not matched.
			if(typeof(CredentialStorage_Facebook) == credentialStorage.GetType()) {
				FacebookCredentialStorage = credentialStorage;
            }
            else if(typeof(CredentialStorage_Garnetec) == credentialStorage.GetType()) {
                GarnetecCredentialStorage = credentialStorage;
            }

            int idx = -1;
            if(credentialStorage.State == CredentialStorageStates.HAS_CREDENTIALS) {
                if((idx = Array.IndexOf(LocalStorageNames, credentialStorage.StorageName)) >= 0) {
                    LocalCredentialStorage[idx] = credentialStorage;
                    PickLocal[idx].SetActive(true);
                    PickLocal[idx].name = LocalStorageNames[idx];
                    DisableLogging.Logger.Log("found LocalCredentialStorage with credentials: " + credentialStorage.StorageName);
                }
            }
		}

		if(Grid != null) {
            Grid.repositionNow = true;
		}
    }

    public void OnPickGarnetecButton() {
		// Set before the session request; if the user cancels, the selection stays but the panel
		// stays open.
		SelectedCredentialStorage = GarnetecCredentialStorage;
        GarnetecConnectHandler.Instance.DoWithSession(true, (sessionToken) => {
            if(sessionToken != null) {
                signupTokenValue = sessionToken;
                Close();
            }
        });
	}

	public void OnPickFacebookButton() {
		SelectedCredentialStorage = FacebookCredentialStorage;

		if(!FB.IsInitialized) {
			FB.Init(OnFbInitComplete);
        } else {
			OnFbInitComplete();
		}
    }

	private void OnFbInitComplete() {
		List<string> permissions = new List<string>() { "email" };
		FB.LogInWithReadPermissions(permissions, OnFbLoginResult);
    }

    private void OnFbLoginResult(ILoginResult result) {
		if(string.IsNullOrEmpty(result.Error) && result.AccessToken != null) {
			DisableLogging.Logger.Log("OnFacebookLoginComplete: success");
            // Set again because the Facebook SDK may call back after other buttons changed the
            // selection.
            SelectedCredentialStorage = FacebookCredentialStorage;
            signupTokenValue = result.AccessToken.TokenString;
            Close();
        } else {
			DisableLogging.Logger.Log("OnFacebookLoginComplete: ERROR - " + result.Error);
        }

    }

    public void OnPickDeviceButton(string name) {
        DisableLogging.Logger.Log("OnPickDeviceButton: " + name);
        // The button passes its own object name, which OnEnable set to the storage name, so the
        // index maps back to the same slot.
        int index = Array.IndexOf(LocalStorageNames, name);
        if(index >= 0) {
            UISelectLoginProvider.ShowMessage(GarnetecLocalization.GetFormattedValue("ui.auth.select_title"),
                GarnetecLocalization.GetFormattedValue("ui.auth.select_body"),
                GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.ok"),
                GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.back"),
                (cancelled) => {
                    if(!cancelled) {
                        SelectedCredentialStorage = LocalCredentialStorage[index];
                        Close();
                    }
                });
        }
	}

	public void OnCreateButton() {
        // No storage selected plus cancelled true tells the provider to create a new account
        // instead of using a stored one.
        SelectedCredentialStorage = null;
		Close(true);
    }

    private void Close(bool cancelled = false) {
        GetComponentInParent<UISelectLoginProvider>().PopComponent(gameObject, cancelled);
    }
}
