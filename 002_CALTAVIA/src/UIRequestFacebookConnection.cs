/*
 * Keeps a button label in step with whether Facebook credentials are stored, and runs the connect
 * and disconnect flows. Start subscribes to GameApi's connection event and calls the handler once
 * so the label is correct from the start; OnDestroy unsubscribes. Connecting goes through
 * FacebookLogin after a confirmation, while disconnecting clears the stored credentials locally.
 */
using UnityEngine;

public class UIRequestFacebookConnection : MonoBehaviour {
    
    UILabel Label;
	// Use this for initialization
	void Start () {
        Label = GetComponentInChildren<UILabel>();
        GameApi.Instance.OnFacebookConnected += HandleOnFacebookConnected;
        HandleOnFacebookConnected();
    }

    private void HandleOnFacebookConnected(string newValue = null, string oldValue = null)
    {
        string cred = CredentialStorage_Facebook.FacebookCredentials;
        if (cred == null || string.Empty.Equals(cred))
        {
            Label.text = GarnetecLocalization.GetFormattedValue("ui.connect_with_facebook");
        }
        else
        {
            Label.text = GarnetecLocalization.GetFormattedValue("ui.connect_with_facebook_not");
        }
        // Only event calls carry a new value; calls without one just refresh the label.
        if (newValue != null)
        {
            // A value equal to the old one shows the connected notice. A different value shows the
            // recovery notice, and closing it sends "quit" on the client connection.
            if (newValue.Equals(oldValue))
            {
                UIViewManager.Instance.ShowModal("ui.facebook.connected.title", "ui.facebook.connected.body", true, null);
            }
            else
            {
                UIViewManager.Instance.ShowModal("ui.facebook.recovered.title", "ui.facebook.recovered.body", true, (bool obj) => { FindObjectOfType<FFClientConnection>().SendRaw("quit"); });
            }
        }
    }

    private void OnDestroy()
    {
        GameApi.Instance.OnFacebookConnected -= HandleOnFacebookConnected;
    }

    public void StartRequest () {
        if (CredentialStorage_Facebook.FacebookCredentials == null || CredentialStorage_Facebook.FacebookCredentials == string.Empty)
        {
            UIViewManager.Instance.ShowModalConfirmation("ui.facebook.connect.title", "ui.facebook.connect.body", delegate(bool accept)
            {
                if (accept)
                {
                    FacebookLogin.Instance.Connect();
                }
            }, true);
        }
        else
        {
            
            UIViewManager.Instance.ShowModalConfirmation("ui.facebook.disconnect.title", "ui.facebook.disconnect.body", delegate (bool accept)
            {
                if (accept)
                {
                    CredentialStorage_Facebook.FacebookCredentials = null;

                    // The stored provider choice is cleared only when it names Facebook, so any
                    // other provider stays selected.
                    if ("Facebook".Equals(ClientPlatform.StorageGetString("selected_provider")))
                    {
                        ClientPlatform.StorageSet("selected_provider", null);
                    }

                    HandleOnFacebookConnected();
                    
                    // After disconnecting, closing this notice sends "quit" in the same way as
                    // after a recovery.
                    UIViewManager.Instance.ShowModal("ui.facebook.disconnected.title", "ui.facebook.disconnected.body", true, (bool obj) => { FindObjectOfType<FFClientConnection>().SendRaw("quit");  }, NGUIText.Alignment.Center);

                    
                }
            }, true);
        }
    }
}
