/*
 * Logs in to Facebook with email read permission, initializing the SDK first when it is not ready.
 * Connect sends a successful token to GameApi.FacebookConnect, while DoWithFacebook hands the
 * token or error to the caller's callbacks. The static Instance points to the live component from
 * Awake until it is destroyed.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

using DisableLogging;

public class FacebookLogin : MonoBehaviour
{
    /// <summary>
    /// Cleared in OnDestroy, so callers must check it for null after this object is gone.
    /// </summary>
    public static FacebookLogin Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void Connect()
    {
        if (FB.IsInitialized)
        {
            OnInitComplete();
        }
        else
        {
            FB.Init(OnInitComplete, null, null);
        }
    }

    /// <summary>
    /// Logs in with the SDK (initializing it first when needed) and hands on the access token, or
    /// the login error.
    /// </summary>
    public void DoWithFacebook(Action<string> onAccessToken, Action<string> onError)
    {
        // An empty or null Error counts as success; only then is the access token read.
        FacebookDelegate<ILoginResult> handler = result =>
        {
            if (String.IsNullOrEmpty(result.Error))
                onAccessToken(result.AccessToken.TokenString);
            else
                onError(result.Error);
        };
        var permissions = new List<string> { "email" };
        if (FB.IsInitialized)
            FB.LogInWithReadPermissions(permissions, handler);
        else
            FB.Init(() => FB.LogInWithReadPermissions(permissions, handler), null, null);
    }

    /// <summary>
    /// Called either directly by Connect or as the Init callback, so Connect always ends in a login
    /// attempt.
    /// </summary>
    private void OnInitComplete()
    {
        DisableLogging.Logger.Log("Facebook init complete.");

        var permissions = new List<string> { "email" };
        FB.LogInWithReadPermissions(permissions, HandleFacebookLoginResult);
    }

    private void HandleFacebookLoginResult(ILoginResult result)
    {
        if (String.IsNullOrEmpty(result.Error))
        {
            DisableLogging.Logger.Log("OnFacebookLoginComplete: success " + (result.AccessToken != null ? result.AccessToken.UserId : null));

            // Forwards the token so the game server links the Facebook account.
            GameApi.Instance.FacebookConnect(result.AccessToken.TokenString);
        }
        else
        {
            DisableLogging.Logger.Log("OnFacebookLoginComplete: ERROR - " + result.Error);
        }
    }
}
