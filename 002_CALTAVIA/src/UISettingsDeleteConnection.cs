/*
 * A settings button that removes the Facebook link, the Garnetec link or the whole account,
 * depending on TargetConnection. It is active only while the chosen link exists; the Account
 * target is always active. It rechecks this on Start and whenever GameApi reports a Facebook or
 * Garnetec connection change. A click opens a confirmation modal. On confirm, the matching private
 * method sends the request, watches it, and shows a success modal or the shared error modal when
 * the request finishes.
 */
using UnityEngine;

public class UISettingsDeleteConnection : MonoBehaviour
{
    public enum ConnectionType
    {
        None,
        Facebook,
        GarnetecConnect,
        Account,
    }

    /// <summary>
    /// Set in the inspector. None keeps the object hidden, and a confirmed click with None does
    /// nothing.
    /// </summary>
    public ConnectionType TargetConnection;

    void Start()
    {
        // Start subscribes and OnDestroy unsubscribes, so the GameApi singleton does not keep
        // calling into a destroyed button.
        GameApi.Instance.OnGarnetecConnect += InstanceOnOnGarnetecConnect;
        GameApi.Instance.OnFacebookConnected += InstanceOnOnFacebookConnected;

        CheckVisibility();
    }

    private void OnDestroy()
    {
        GameApi.Instance.OnGarnetecConnect -= InstanceOnOnGarnetecConnect;
        GameApi.Instance.OnFacebookConnected -= InstanceOnOnFacebookConnected;
    }

    /// <summary>
    /// Both handlers ignore their event arguments and recompute visibility from GameApi's current
    /// flags.
    /// </summary>
    void InstanceOnOnFacebookConnected(string newValue, string oldValue)
    {
        CheckVisibility();
    }

    void InstanceOnOnGarnetecConnect(string s)
    {
        CheckVisibility();
    }

    /// <summary>
    /// Example: a Facebook target while IsFacebookConnected is false falls through to the last
    /// branch and deactivates the object. Deactivating does not unsubscribe, so a later connect
    /// event can make the object active again.
    /// </summary>
    private void CheckVisibility()
    {
        if (TargetConnection == ConnectionType.GarnetecConnect && GameApi.Instance.IsGarnetecConnected)
        {
            gameObject.SetActive(true);
        }
        else if (TargetConnection == ConnectionType.Facebook && GameApi.Instance.IsFacebookConnected)
        {
            gameObject.SetActive(true);
        }
        else if (TargetConnection == ConnectionType.Account)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    #region UIButton Messages

    /// <summary>
    /// NGUI calls this as a button message. It picks the confirmation text key per target, then
    /// branches on TargetConnection again inside the callback, so the value in effect is the one
    /// when the user answers.
    /// </summary>
    void OnClick()
    {
        var confirmation = string.Empty;
        if (TargetConnection == ConnectionType.Facebook)
        {
            confirmation = "privacy.delete_connection_facebook_confirmation";
        }
        else if (TargetConnection == ConnectionType.GarnetecConnect)
        {
            confirmation = "privacy.delete_connection_email_confirmation";
        }
        else if (TargetConnection == ConnectionType.Account)
        {
            confirmation = "privacy.delete_account_confirmation";
        }
        UIViewManager.Instance.ShowModalConfirmation("privacy.title", confirmation, (confirmed) =>
        {
            if (confirmed)
            {
                if (TargetConnection == ConnectionType.Facebook)
                {
                    DisconnectFacebook();
                }
                else if (TargetConnection == ConnectionType.GarnetecConnect)
                {
                    DisconnectGarnetec();
                }
                else if (TargetConnection == ConnectionType.Account)
                {
                    DeleteAccount();
                }
            }
        }, true);
    }
    #endregion
    /// <summary>
    /// Gets an access token through FacebookLogin first, because the disconnect request needs one.
    /// If that step reports an error, the error modal is shown and no request is sent.
    /// </summary>
    private void DisconnectFacebook()
    {
        FacebookLogin.Instance.DoWithFacebook((accessToken)=>
        {
            var request = GameApi.Instance.FacebookDisconnect(accessToken).watch();

            request.OnFinished += (success) =>
            {
                if (success)
                {
                    UIViewManager.Instance.ShowModal("privacy.title", "privacy.delete_connection_facebook_success", true);
                }
                else
                {
                    UIViewManager.Instance.ShowModal("privacy.title", "privacy.delete_connection_error", true);
                }
            };
        }, (error) =>
        {
            UIViewManager.Instance.ShowModal("privacy.title", "privacy.delete_connection_error", true);
        });
    }

    /// <summary>
    /// Called with no arguments, so no login step comes before the request.
    /// </summary>
    private void DisconnectGarnetec()
    {
        var request = GameApi.Instance.GarnetecDisconnect().watch();
        request.OnFinished += (success) =>
        {
            if (success)
            {
                UIViewManager.Instance.ShowModal("privacy.title", "privacy.delete_connection_email_success", true);
            }
            else
            {
                UIViewManager.Instance.ShowModal("privacy.title", "privacy.delete_connection_error", true);
            }
        };
    }

    /// <summary>
    /// Follows the same success or error modal pattern as the disconnects. On success it shows the
    /// delete_connection_success text key.
    /// </summary>
    private void DeleteAccount()
    {
        var request = GameApi.Instance.RequestAccountDelete().watch();
        request.OnFinished += (success) =>
        {
            if (success)
            {
                UIViewManager.Instance.ShowModal("privacy.title", "privacy.delete_connection_success", true);
            }
            else
            {
                UIViewManager.Instance.ShowModal("privacy.title", "privacy.delete_connection_error", true);
            }
        };
    }
}
