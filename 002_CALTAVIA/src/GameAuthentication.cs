/*
 * Runs the startup login. It makes sure a GameApi object exists, then either handles a command
 * queued by the URL handler or gathers the credential storages and either logs in with stored
 * credentials or signs up a new account; a successful login loads the GameMain scene. Control runs
 * through coroutines: LoginOrCreateAccount waits on CheckProvider, then starts Authenticate
 * through UseCredentials or starts CreateAccount. A successful signup arrives as a Signup event,
 * whose token is stored and used to log in. Authenticate and CreateAccount record the last attempt
 * in the Retry fields so Retry can restart it. Failures leave text in ServerDownMessage, and
 * IsBusy and the static State report progress.
 */
using GameAnalyticsSDK;
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using SignupTokenType = CALTAVIA.Network.Requests.Signup.SignupTokenType;

public class GameAuthentication : MonoBehaviour
{
    /// <summary>
    /// Key under which the chosen storage's StorageName is persisted through ClientPlatform.
    /// CheckProvider prefers the storage named here, and the picker, the wipe confirmation and
    /// replace logins write it.
    /// </summary>
    public const string STORAGE_SELECTED_PROVIDER = "selected_provider";

    /// <summary>
    /// Assigned only after a successful login, to the asynchronous load of GameMain. It is static
    /// so other components can watch the load.
    /// </summary>
    public static AsyncOperation LoadLevelOperation = null;

    /// <summary>
    /// Order matters: the last entry is the storage used after a wipe from the picker and for
    /// replace logins.
    /// </summary>
    public CredentialStorage[] CredentialProvider;

    public GameObject ApiPrefab;

    private CredentialStorage UsedStorage;
    /// <summary>
    /// True only when UsedStorage holds credentials to log in with; false sends
    /// LoginOrCreateAccount down the signup path.
    /// </summary>
    private bool FoundCredentials = false;

    public FFServerConfiguration ServerConfiguration;

    /// <summary>
    /// Null or empty means no error. Failures put localized text or a raw server error code here,
    /// and ContactSupport copies it into the mail body.
    /// </summary>
    public string ServerDownMessage = null;

    private FFUrlHandler UrlHandler;

    /// <summary>
    /// Static progress stage. LoginOrCreateAccount sets CREDENTIALS; Authenticate moves it through
    /// RESOURCES, SERVICES_IAP, SERVICES_API and LOGIN, and sets DONE on success.
    /// </summary>
    public static GameAuthenticationState State = GameAuthenticationState.RESOURCES;

    /// <summary>
    /// Static copy of UsedStorage.StorageName, set together with UsedStorage and cleared at the
    /// start of each provider check.
    /// </summary>
    public static string UsedStorageName = null;

    public UIView ConfirmDialog = null;

    /// <summary>
    /// True while CreateAccount or Authenticate runs. Each of their early exits and their normal
    /// end resets it.
    /// </summary>
    public bool IsBusy
    {
        get;
        private set;
    }

    private void Start()
    {
        // Subscribed before any signup request can go out, so the token in a signup reply reaches
        // HandleOnSignupEvent. OnDestroy removes the subscription.
        CALTAVIA.Network.Messages.Signup.OnEvent += HandleOnSignupEvent;

        // A new GameApi is created from the prefab only when no instance exists; an existing one
        // is reused.
        if (GameApi.Instance == null)
        {
            DisableLogging.Logger.Log("Creating GameApi");

            GameObject go = GameObject.Instantiate(ApiPrefab, this.transform.position, this.transform.rotation);
            go.name = "GameApi";
        }
        else
        {
            DisableLogging.Logger.Log("Using existing GameApi");
        }

        UrlHandler = GameObject.FindObjectOfType<FFUrlHandler>();

        if (UrlHandler == null)
        {
            DisableLogging.Logger.LogWarning("No instance of FFUrlHandler found!");
            StartCoroutine(LoginOrCreateAccount());
        }
        else
        {
            // CheckUrl may fill QueuedCommand. The queue is cleared before dispatch so the command
            // runs once. A queued command replaces the normal login start, and only the token
            // commands and "reset login" start a login afterwards.
            UrlHandler.CheckUrl();

            if (UrlHandler.QueuedCommand != null && UrlHandler.QueuedCommand.Length > 0)
            {
                string[] queuedCommand = UrlHandler.QueuedCommand;
                UrlHandler.QueuedCommand = null;

                OnUrlCommand(queuedCommand);
            }
            else
            {
                StartCoroutine(LoginOrCreateAccount());
            }
        }
    }

    private void OnDestroy()
    {
        CALTAVIA.Network.Messages.Signup.OnEvent -= HandleOnSignupEvent;
    }

    private void OnUrlCommand(string[] args)
    {
        // tokenReplace <credentials> = will check for provider, login with credentials and update provider to garnetec
        // tokenOnce <credentials> = will login with credentials without updating provider to garnetec
        // pretendAppStoreRelease true|false
        // reset world|connection|login
        if (args == null)
        {
            // A command needs its name in args[0] and its value in args[1]; with fewer than two
            // entries nothing happens.
            return;
        }

        if (args.Length >= 2 && args[0] == "tokenReplace")
        {
            // Stores the adminLogin flag, then logs in with the given credentials through Retry.
            // The replace action also saves the credentials into the last provider once the login
            // succeeds.
            PlayerPrefs.SetInt("adminLogin", 1);
            PlayerPrefs.Save();

            RetryCredentials = args[1];
            RetryAction = RetryActionType.Replace;
            Retry();

        }
        else if (args.Length >= 2 && args[0] == "tokenOnce")
        {
            PlayerPrefs.SetInt("adminLogin", 1);
            PlayerPrefs.Save();

            RetryCredentials = args[1];
            RetryAction = RetryActionType.Login;
            Retry();

        }
        else if (args.Length >= 2 && args[0] == "pretendAppStoreRelease")
        {
            Debug.Log("set pretendAppStoreRelease to " + args[1]);
            // Any value other than the exact string "true" stores 0.
            PlayerPrefs.SetInt("pretendAppStoreRelease", args[1] == "true" ? 1 : 0);
            PlayerPrefs.Save();

        }
        else if (args.Length >= 2 && args[0] == "reset")
        {
            if (args[1] == "world")
            {
                // A world reset clears host, port and world, while a connection reset keeps the
                // stored world.
                PlayerPrefs.DeleteKey("host");
                PlayerPrefs.DeleteKey("port");
                PlayerPrefs.DeleteKey("world");
                PlayerPrefs.Save();

            }
            else if (args[1] == "connection")
            {
                PlayerPrefs.DeleteKey("host");
                PlayerPrefs.DeleteKey("port");
                PlayerPrefs.Save();

            }
            else if (args[1] == "login")
            {
                // Wipe was clicked, sync up storage to have no provider
                PlayerPrefs.SetInt("logout", 1);
                PlayerPrefs.Save();

                // With the logout flag set to 1, LoginOrCreateAccount shows the provider picker
                // before it logs in.
                StartCoroutine(LoginOrCreateAccount());
            }
        }
    }

    /// <summary>
    /// RetryAction selects the coroutine Retry restarts. RetryCredentials holds the token for Login
    /// and Replace. RetryArgs holds tokenType, tokenValue and noCreate for Signup, in that order
    /// and with those types.
    /// </summary>
    private RetryActionType RetryAction = RetryActionType.None;
    private string RetryCredentials;
    private object[] RetryArgs;

    /// <summary>
    /// Does nothing while RetryAction is None. StopAllCoroutines first cancels any attempt still
    /// running on this component so two logins don't run at once. The Signup branch casts
    /// RetryArgs, so they must have been set by CreateAccount or DoWipe.
    /// </summary>
    public void Retry()
    {
        if (RetryAction != RetryActionType.None)
        {
            StopAllCoroutines();

            if (RetryAction == RetryActionType.Login)
            {
                StartCoroutine(Authenticate(RetryCredentials));
            }
            else if (RetryAction == RetryActionType.Replace)
            {
                StartCoroutine(Authenticate(RetryCredentials, true));
            }
            else if (RetryAction == RetryActionType.LoginOrSignup)
            {
                StartCoroutine(LoginOrCreateAccount());
            }
            else
            {
                StartCoroutine(CreateAccount((SignupTokenType)RetryArgs[0], (string)RetryArgs[1], (bool)RetryArgs[2]));
            }
        }
    }

    private bool DidCheckProvider = false;

    /// <summary>
    /// On the first call it waits 0.3 s, then until every provider is READY or FAILED, calls Init
    /// on each, and waits until none is WAITING. DidCheckProvider skips this wait on later calls.
    /// It then chooses UsedStorage, and it logs in only when login is true and credentials were
    /// found.
    /// </summary>
    private IEnumerator CheckProvider(bool login = true)
    {
        if (!DidCheckProvider)
        {
            yield return new WaitForSeconds(0.3f);

            // The counter starts at 1 and ends one higher for each provider that is not yet READY
            // or FAILED, so it stays above 1 while any provider is pending. For example, with
            // three providers and one still loading it ends at 2, so the loop yields a frame and
            // counts again.
            int WaitForProvidersIncrease = 1;
            do
            {
                WaitForProvidersIncrease = 1;
                foreach (CredentialStorage provider in CredentialProvider)
                {
                    WaitForProvidersIncrease++;

                    if (provider.State == CredentialStorageStates.READY ||
                        provider.State == CredentialStorageStates.FAILED)
                    {
                        WaitForProvidersIncrease--;
                    }
                }

                yield return null;
            } while (WaitForProvidersIncrease > 1);

            // Call Init
            foreach (CredentialStorage provider in CredentialProvider)
            {
                provider.Init();
            }

            DisableLogging.Logger.Log("Waiting for storages...");

            // Same counting scheme, but here a provider is pending while its state is WAITING.
            do
            {
                WaitForProvidersIncrease = 1;
                foreach (CredentialStorage provider in CredentialProvider)
                {
                    WaitForProvidersIncrease++;

                    if (provider.State != CredentialStorageStates.WAITING)
                    {
                        WaitForProvidersIncrease--;
                    }
                }

                yield return null;
            } while (WaitForProvidersIncrease > 1);

            DidCheckProvider = true;
        }

        string preselectedName = ClientPlatform.StorageGetString(STORAGE_SELECTED_PROVIDER, null);
        UsedStorage = null;
        UsedStorageName = null;
        FoundCredentials = false;

        // A storage with credentials that matches the preselected name, or any storage with
        // credentials when no name is preselected, wins and ends the scan with FoundCredentials
        // set. Otherwise the first credential-holding storage that AcceptsCredentials, or the
        // first storage without credentials that needs no permission, becomes a fallback
        // UsedStorage without credentials.
        bool retry = true;
        while (retry)
        {
            retry = false;

            foreach (CredentialStorage provider in CredentialProvider)
            {
                if (provider.State == CredentialStorageStates.FAILED)
                {
                    DisableLogging.Logger.Log("This storage is not usable: " + provider.GetType().Name);
                }
                else if (provider.State == CredentialStorageStates.HAS_CREDENTIALS)
                {
                    if (System.String.IsNullOrEmpty(preselectedName) || preselectedName.Equals(provider.StorageName))
                    {
                        DisableLogging.Logger.Log("Using credentials from storage: " + provider.GetType().Name);
                        UsedStorage = provider;
                        UsedStorageName = UsedStorage.StorageName;
                        FoundCredentials = true;
                        break;
                    }
                    else if (provider.AcceptsCredentials&& UsedStorage == null)
                    {
                        DisableLogging.Logger.Log("Not Using credentials from storage: " + provider.GetType().Name + " because we want " + preselectedName);
                        UsedStorage = provider;
                        UsedStorageName = UsedStorage.StorageName;
                    }
                }
                else if (provider.State == CredentialStorageStates.NO_CREDENTIALS)
                {
                    DisableLogging.Logger.Log("Mark storage as usable, but no credentials available.");
                    if (!provider.NeedsPermission && UsedStorage == null)
                    {
                        UsedStorage = provider;
                        UsedStorageName = UsedStorage.StorageName;
                    }
                }
                else
                {
                    DisableLogging.Logger.Log("Not considering Storage "+provider.StorageName+" because... "+provider.State);
                }
            }

            // If the preselected storage had no credentials, a second pass runs with no
            // preselection so any storage with credentials can win. For example, with "A"
            // preselected and only "B" holding credentials, the first pass finds nothing and the
            // second picks B. preselectedName is now null, so the loop stops after that pass.
            if (!System.String.IsNullOrEmpty(preselectedName) && !FoundCredentials)
            {
                DisableLogging.Logger.Log("Storage " + preselectedName + " is selected but did not have credentials, retrying and ignoring preselectedName");
                preselectedName = null;
                retry = true;
            }
        }

        if (FoundCredentials)
        {
            // With login false the caller decides how to log in.
            if (login)
            {
                UseCredentials(UsedStorage.ReceivedCredentials);
            }
        }
    }

    private IEnumerator LoginOrCreateAccount()
    {
        State = GameAuthenticationState.CREDENTIALS;
        ServerDownMessage = null;

        SignupTokenType tokenType = SignupTokenType.NONE;
        string tokenValue = null;
        bool noCreate = false;
        bool wiped = false;

        // Called with login false so that this coroutine chooses between login and signup after
        // any logout handling.
        yield return StartCoroutine(CheckProvider(false));

        bool logoutResolved = false;
        // Repeats while the stored logout flag is 1 and no choice has been made; cancelling the
        // wipe confirmation shows the picker again.
        while (ClientPlatform.StorageGet("logout", -1) == 1 && !logoutResolved)
        {
            {
                bool closed = false;
                GarnetecConnectPickComponent selection = null;
                // The callback sets closed whether or not the picker was cancelled, and the
                // selection is read after the picker closes.
                selection = UISelectLoginProvider.ShowPicker(CredentialProvider, cancelled => closed = true).gameObject.GetComponent <GarnetecConnectPickComponent>();

                while (!closed)
                {
                    yield return null;
                }
                
                // A null selected storage means the picker's wipe button was used.
                if (selection.GetSelectedCredentialStorage() == null)
                {
                    // this is the wipe cancel button
                    ConfirmDialog.Show(false);

                    var dialogOpen = true;
                    var dialog = ConfirmDialog.GetComponent<UIModalConfirmation>();
                    dialog.Initialize(
                        GarnetecLocalization.GetFormattedValue("ui.auth.wipe_title"),
                        GarnetecLocalization.GetFormattedValue("ui.auth.wipe_body"),
                        GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.ok"),
                        GarnetecLocalization.GetFormattedValue("ui.ffconnect.button.back"),
                        confirm =>
                        {
                            if (confirm)
                            {
                                wiped = true;
                                FoundCredentials = false;

                                // Confirming the wipe switches to the last provider and stores it
                                // as selected. wiped then stops a Google token from being
                                // requested, so signup runs with no token.
                                UsedStorage = CredentialProvider[CredentialProvider.Length - 1];
                                UsedStorageName = UsedStorage.StorageName;
                                ClientPlatform.StorageSet(STORAGE_SELECTED_PROVIDER, UsedStorageName);
                                logoutResolved = true;
                            }
                            dialogOpen = false;
                        });

                    while (dialogOpen)
                    {
                        yield return null;
                    }

                }
                else
                {

                    ClientPlatform.StorageSet(STORAGE_SELECTED_PROVIDER, selection.GetSelectedCredentialStorage().StorageName);
                    // The type check is exact, so subclasses of these two storages take the last
                    // branch. Both types sign up with the token from the picker and noCreate set
                    // to true.
                    if (typeof(CredentialStorage_Garnetec) == selection.GetSelectedCredentialStorage().GetType())
                    {
                        UsedStorage = selection.GetSelectedCredentialStorage();
                        FoundCredentials = false;

                        tokenType = SignupTokenType.GARNETEC;
                        tokenValue = selection.GetSignupTokenValue();
                        noCreate = true;
                    }
                    else if (typeof(CredentialStorage_Facebook) == selection.GetSelectedCredentialStorage().GetType())
                    {
                        UsedStorage = selection.GetSelectedCredentialStorage();
                        FoundCredentials = false;

                        tokenType = SignupTokenType.FACEBOOK;
                        tokenValue = selection.GetSignupTokenValue();
                        noCreate = true;
                    }
                    else
                    {
                        UsedStorage = selection.GetSelectedCredentialStorage();
                        UsedStorageName = UsedStorage.StorageName;
                        // Any other storage logs in directly if it already holds credentials;
                        // otherwise the flow goes on to signup.
                        FoundCredentials = UsedStorage.State == CredentialStorageStates.HAS_CREDENTIALS;
                    }

                    logoutResolved = true;
                }
            }
        }

        if (FoundCredentials)
        {
            UseCredentials(UsedStorage.ReceivedCredentials);
        }
        else
        {
            DisableLogging.Logger.Log("We did not find credentials in given providers. Creating new account...");

            if (UsedStorage != null)
            {
                DisableLogging.Logger.Log("Creating account using: " + UsedStorage.GetType().Name);

                // When neither the picker nor a wipe supplied a token, a Google OAuth token is
                // requested and the coroutine waits for it. If loading fails, GoogleToken stays
                // null and signup runs with type GOOGLE and a null value.
                if (tokenType == SignupTokenType.NONE && !wiped)
                {
                    GoogleTokenLoader _tokenLoader = new GoogleTokenLoader();
                    _tokenLoader.Execute();

                    // Wait until user gave us a token
                    while (!_tokenLoader.Done)
                    {
                        yield return null;
                    }

                    tokenType = SignupTokenType.GOOGLE;
                    tokenValue = _tokenLoader.GoogleToken;
                }

                // CreateAccount starts as a separate coroutine that is not awaited; this coroutine
                // ends here.
                StartCoroutine(CreateAccount(tokenType, tokenValue, noCreate));
            }
            else
            {
                // With no usable storage nothing further starts, and State stays at CREDENTIALS.
                DisableLogging.Logger.LogError("No usable provider found.");
            }
        }
    }

    /// <summary>
    /// One-shot bridge that turns the GooglePlayManager token callback into a Done flag a coroutine
    /// can poll.
    /// </summary>
    public class GoogleTokenLoader
    {
        public string GoogleToken;
        public bool Done = false;

        public GoogleTokenLoader()
        {
        }

        public void OnTokenLoaded(string token)
        {
            // Unsubscribes first so later token events no longer reach this loader.
            GooglePlayManager.ActionOAuthTokenLoaded -= OnTokenLoaded;

            // A null or empty token leaves GoogleToken null, but Done is still set.
            if (token != null && token.Length > 0)
            {
                GoogleToken = token;
            }

            Done = true;
        }

        public void Execute()
        {
            GooglePlayManager.ActionOAuthTokenLoaded += OnTokenLoaded;

            // If LoadToken throws, the handler is removed and Done is set right away so the
            // waiting coroutine does not wait forever.
            try
            {
                GooglePlayManager.Instance.LoadToken();
            }
            catch (Exception)
            {
                GooglePlayManager.ActionOAuthTokenLoaded -= OnTokenLoaded;
                Done = true;
            }
        }
    }

    /// <summary>
    /// Records itself as the retry target, loads the server configuration and makes up to three
    /// attempts per round, each connecting, sending the signup and waiting for the reply. A
    /// successful reply ends the loop; the login itself follows through the Signup event handled in
    /// HandleOnSignupEvent.
    /// </summary>
    private IEnumerator CreateAccount(SignupTokenType tokenType, string tokenValue, bool noCreate)
    {
        IsBusy = true;
        RetryAction = RetryActionType.Signup;
        RetryArgs = new object[] { tokenType, tokenValue, noCreate };

        bool AccountCreated = false;
        while (!AccountCreated)
        {
            // Start registration process

            DisableLogging.Logger.Log("Starting registration process");

            // autoRetry counts attempts down 3, 2, 1, and the last connected host is tried only on
            // the first attempt.
            int autoRetry = 3;
            bool signupCompleted = false;

            yield return StartCoroutine(ServerConfiguration.LoadConfig());

            do
            {
                if (autoRetry == 3)
                {
                    yield return StartCoroutine(TryConnect(FFServerConfiguration.ServerConfigurationItem.LastConnectedHost, true));
                }

                if (!GameApi.Instance.Client.Connected)
                {
                    // Then only configurations whose Status is "Open" are tried, without fetching
                    // down messages.
                    yield return StartCoroutine(TryConnect(ServerConfiguration.Configurations, false, true));
                }

                // If no host connects, signup stops at once and the remaining attempts are not
                // used.
                if (!GameApi.Instance.Client.Connected)
                {
                    ServerDownMessage = GarnetecLocalization.GetFormattedValue("ui.error.down");
                    DisableLogging.Logger.LogError("Could not connect to any host!");
                    Debug.LogErrorFormat("Could not connect to any host during signup");
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "signup_failed_no_servers");
                    IsBusy = false;
                    yield break;
                }

                while (!GameApi.Instance.Client.Connected)
                {
                    yield return null;
                }

                var signup = GameApi.Instance.SignupWithToken(null, ClientPlatform.CountryCode, tokenType, tokenValue, noCreate);

                signup.watch();

                // A dropped connection stops the wait, turns off reconnecting and counts as a
                // failed attempt.
                while (!signup.Finished)
                {
                    if (GameApi.Instance.Client.Connected)
                    {
                        yield return null;
                    }
                    else
                    {
                        GameApi.Instance.Client.Connection.ShouldEstablish = false;
                        DisableLogging.Logger.Log("Connection lost during signup, retrying (" + autoRetry + ")");
                        break;
                    }
                }

                if (signup.Finished)
                {
                    signupCompleted = true;

                    if (signup.Status == RequestStatus.SUCCESS)
                    {
                        AccountCreated = true;
                    }
                    else if (signup.Status == RequestStatus.ERROR)
                    {
                        // "unconfirmed" and "no_such_account" stop signup, put the raw code into
                        // ServerDownMessage and make Retry rerun the whole login-or-signup flow.
                        // Other error codes still set signupCompleted, so the attempt loop ends
                        // and the outer loop starts a new round that reloads the configuration
                        // with three fresh attempts.
                        switch (signup.Error)
                        {
                            case "unconfirmed":
                                RetryAction = RetryActionType.LoginOrSignup;
                                ServerDownMessage = signup.Error;

                                GameApi.Instance.Client.Connection.ShouldEstablish = false;
                                IsBusy = false;
                                yield break;

                            case "no_such_account":
                                RetryAction = RetryActionType.LoginOrSignup;
                                ServerDownMessage = signup.Error;

                                GameApi.Instance.Client.Connection.ShouldEstablish = false;
                                IsBusy = false;
                                yield break;

                            default:
                                break;
                        }

                        AccountCreated = false;
                    }
                }

                if (signupCompleted)
                {
                    break;
                }

            } while (--autoRetry > 0);

            // Reached only when all three attempts lost the connection before a reply.
            if (!signupCompleted)
            {
                if (String.IsNullOrEmpty(ServerDownMessage))
                {
                    ServerDownMessage = GarnetecLocalization.GetFormattedValue("ui.error.down");
                }

                DisableLogging.Logger.LogError("Could not connect to any host!");
                IsBusy = false;
                yield break;
            }
        }

        DisableLogging.Logger.Log("Account created!");

        IsBusy = false;
    }

    /// <summary>
    /// UsedStorage must already be set, because its name is copied here before Authenticate starts.
    /// </summary>
    private void UseCredentials(string credentials)
    {
        DisableLogging.Logger.Log("Logging in with Token");
        UsedStorageName = UsedStorage.StorageName;
        FoundCredentials = true;
        StartCoroutine(Authenticate(credentials));
    }

    /// <summary>
    /// Records itself as the retry target, then waits for resources, for the purchase service for
    /// at most 10 s, and for the GameApi client. It then makes up to three connect-and-login
    /// attempts. Success loads GameMain; for a replace it first saves the credentials into the last
    /// provider.
    /// </summary>
    private IEnumerator Authenticate(string credentials, bool replace = false)
    {
        Debug.Log("Authenticate " + replace);
        IsBusy = true;
        RetryAction = replace ? RetryActionType.Replace : RetryActionType.Login;
        RetryCredentials = credentials;
        bool gameApiLoggedIn = false;

        // Captured flag the GameApi login callback sets. It is subscribed for each attempt and
        // removed after the attempt's wait.
        GameApi.LoginStatusHandler onLoginStatus = (bool loggedIn) =>
        {
            gameApiLoggedIn = loggedIn;
        };

        State = GameAuthenticationState.RESOURCES;

        DisableLogging.Logger.Log("Waiting for Resources to finish loading...");
        while (!UILoadingScreenProgress.FinishedLoadingResources)
        {
            yield return null; // Wait until all resources are unpacked
        }

        State = GameAuthenticationState.SERVICES_IAP;

        DisableLogging.Logger.Log("Waiting for IAP manager...");
        // After 10 s the login continues even if the purchase service has not connected.
        float IAPStart = UnityEngine.Time.time;
        // wait max 10s for IAP to load
        while (!ClientPlatform.PurchaseServiceConnected && UnityEngine.Time.time - IAPStart < 10.0f)
        {
            yield return null;
        }

        State = GameAuthenticationState.SERVICES_API;

        DisableLogging.Logger.Log("Waiting for Client Instance...");
        while (GameApi.Instance.Client == null)
        {
            yield return null;
        }

        State = GameAuthenticationState.LOGIN;

        int autoRetry = 3;
        do
        {
            DisableLogging.Logger.Log("Connecting...");
            // The last host is tried with checkDown, so a down message fetched for it skips the
            // configuration list and ends login with that message.
            yield return StartCoroutine(TryConnect(FFServerConfiguration.ServerConfigurationItem.LastConnectedHost, true));
            if (!GameApi.Instance.Client.Connected && String.IsNullOrEmpty(ServerDownMessage))
            {
                DisableLogging.Logger.Log("Connecting... LoadConfig");
                yield return StartCoroutine(ServerConfiguration.LoadConfig());
                yield return StartCoroutine(TryConnect(ServerConfiguration.Configurations));
            }

            if (!GameApi.Instance.Client.Connected)
            {
                if (String.IsNullOrEmpty(ServerDownMessage))
                {
                    ServerDownMessage = GarnetecLocalization.GetFormattedValue("ui.error.down");
                }

                DisableLogging.Logger.LogError("Could not connect to any host! '" + ServerDownMessage + "'");
                Debug.LogErrorFormat("Could not connect to any host during login");
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "login_failed_no_servers");
                IsBusy = false;
                yield break;
            }

            DisableLogging.Logger.Log("Authenticating...");

            GameApi.Instance.OnLoginStatus += onLoginStatus;

            // The server gets the current language code in lower case, or "en" when none is set.
            string locale = I2.Loc.LocalizationManager.CurrentLanguageCode;
            if (String.IsNullOrEmpty(locale))
            {
                locale = "en";
            }
            else
            {
                locale = locale.ToLower();
            }

            AbstractRequest login = GameApi.Instance.Login(credentials, locale).watch();

            // Polls every frame, and error codes are checked before the connection, so a known
            // error ends the attempt without retrying.
            while (!gameApiLoggedIn)
            {
                if (login.Error == "api_outdated")
                {
                    ServerDownMessage = GarnetecLocalization.GetFormattedValue("ui.auth.api_outdated");
                    GameApi.Instance.Client.Connection.ShouldEstablish = false;
                    IsBusy = false;
                    yield break;
                }
                else if (login.Error == "auth_invalid" || login.Error == "auth_invalid_hash" || login.Error == "no_such_account" || login.Error == "no_such_player")
                {
                    ServerDownMessage = GarnetecLocalization.GetFormattedValue("ui.auth.invalid_title");

                    // Shows a dialog that offers a wipe or contacting support; the login ends
                    // either way.
                    ShowWipeOrContactSupportDialog();

                    GameApi.Instance.Client.Connection.ShouldEstablish = false;
                    IsBusy = false;
                    yield break;
                }
                else if (login.Error == "banned")
                {
                    double remainingTime = -1;

                    // Until comes from the error details. The gap is divided by 1000 with integer
                    // division before it becomes a double, then passed on as an int. For example,
                    // a gap of 90500 gives 90.
                    long until = System.Convert.ToInt64(login.ErrorDetails["Until"]);
                    remainingTime = (until - GameApi.Instance.GetServerTime()) / 1000;

                    // A ban without an end (Until 0 or less) picks the permanent-ban text.
                    ServerDownMessage = GarnetecLocalization.GetFormattedValue((until > 0 ? "ui.error.banned" : "ui.error.banned_forever"), (int)remainingTime);
                    GameApi.Instance.Client.Connection.ShouldEstablish = false;
                    IsBusy = false;
                    yield break;
                }
                else if (login.Error == "redirect_world")
                {
                    // Stay in world, still connecting
                    break;
                }
                else if (login.Error != null)
                {
                    ServerDownMessage = GarnetecLocalization.GetFormattedValue("ui.error.server", login.Error, login.ErrorDetails);
                    GameApi.Instance.Client.Connection.ShouldEstablish = false;
                    IsBusy = false;
                    yield break;
                }

                if (GameApi.Instance.Client.Connected)
                {
                    yield return null;
                }
                else
                {
                    GameApi.Instance.Client.Connection.ShouldEstablish = false;
                    DisableLogging.Logger.Log("Connection lost during login, retrying (" + autoRetry + ")");
                    break;
                }
            }

            // Removed after every attempt so a later attempt does not add a second subscription.
            GameApi.Instance.OnLoginStatus -= onLoginStatus;

            if (gameApiLoggedIn)
            {
                break;
            }

        } while (--autoRetry > 0);

        if (gameApiLoggedIn)
        {
            if (replace)
            {
                DisableLogging.Logger.Log("GameAuthentication.Authenticate+replace begin");
                // Refreshes the storages without logging in; the chosen storage is then replaced
                // by the last provider.
                yield return StartCoroutine(CheckProvider(false));

                // Replace does only work with garnetec
                UsedStorage = CredentialProvider[CredentialProvider.Length - 1];
                UsedStorageName = UsedStorage.StorageName;
                ClientPlatform.StorageSet(STORAGE_SELECTED_PROVIDER, UsedStorageName);
                UsedStorage.SetCredentials(credentials);
            }

            // Now load world!
            ClientPlatform.StorageSet("logout", 0);
            State = GameAuthenticationState.DONE;

            LoadLevelOperation = SceneManager.LoadSceneAsync("GameMain");
        }
        else
        {
            if (String.IsNullOrEmpty(ServerDownMessage))
            {
                ServerDownMessage = GarnetecLocalization.GetFormattedValue("ui.error.down");
            }

            DisableLogging.Logger.LogError("Could not connect to any host!");
        }

        IsBusy = false;
    }

    /// <summary>
    /// Tries the configurations in order until one connects, waiting on each until it is connected
    /// or its state becomes ERROR. ServerDownMessage is reset at the start. onlyOpen skips items
    /// whose Status is not "Open". With checkDown, a failed host's down message is fetched; if that
    /// fetch succeeds, its text becomes ServerDownMessage and no further hosts are tried.
    /// </summary>
    private IEnumerator TryConnect(IEnumerable<FFServerConfiguration.ServerConfigurationItem> configurations, bool checkDown = false, bool onlyOpen = false)
    {
        ServerDownMessage = null;
        foreach (FFServerConfiguration.ServerConfigurationItem config in configurations)
        {
            if (onlyOpen && config.Status != "Open")
            {
                continue;
            }

            Debug.LogFormat("Connecting to {0}:{1} @{2}...", config.Host, config.Port, config.Region);

            GameApi.Instance.Client.ReconnectTo(config.Host, config.Port);
            GameApi.Instance.Client.Connection.ShouldEstablish = true;
            while (!GameApi.Instance.Client.Connected && GameApi.Instance.Client.Connection.ConnectionState != FFClientConnection.ConnectionStateType.ERROR)
            {
                yield return null;
            }

            if (GameApi.Instance.Client.Connected)
            {
                Debug.LogFormat("Connected to {0}:{1} @{2}", config.Host, config.Port, config.Region);
                break;
            }

            Debug.LogErrorFormat("Could not connect to {0}:{1}", config.Host, config.Port);
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "host_connect_failed:" + config.Host + ":" + config.Port);
            GameApi.Instance.Client.Connection.ShouldEstablish = false;

            if (checkDown)
            {
                var getter = ServerConfiguration.GetDownMessage(config);
                // Yielding the request suspends the coroutine until the download finishes.
                yield return getter;

                if (getter.error == null)
                {
                    ServerDownMessage = getter.text;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Saves the token from the signup reply into UsedStorage and logs in with it, so UsedStorage
    /// must be set when the event arrives.
    /// </summary>
    void HandleOnSignupEvent(CALTAVIA.Network.Messages.Signup data)
    {
        DisableLogging.Logger.Log("Signup event");
        UsedStorage.SetCredentials(data.Data.Token);
        UseCredentials(data.Data.Token);
    }

    /// <summary>
    /// Shown only when ConfirmDialog is assigned. Confirming wipes local data; the other button
    /// opens a support mail.
    /// </summary>
    private void ShowWipeOrContactSupportDialog()
    {
        if (ConfirmDialog != null)
        {
            ConfirmDialog.Show(false);

            var dialog = ConfirmDialog.GetComponent<UIModalConfirmation>();
            dialog.Initialize(
                GarnetecLocalization.GetFormattedValue("ui.auth.invalid_title"),
                GarnetecLocalization.GetFormattedValue("ui.auth.invalid_body"),
                GarnetecLocalization.GetFormattedValue("ui.auth.invalid_btn_wipe"),
                GarnetecLocalization.GetFormattedValue("ui.auth.invalid_btn_support"),
                confirm =>
                {
                    if (confirm)
                    {
                        DoWipe();
                    }
                    else
                    {
                        ContactSupport();
                    }
                });
        }
    }

    /// <summary>
    /// The user id is "player,world". When WorldId is not positive, the world comes from
    /// PlayerPrefs followed by "?". For example, PlayerId 42 with stored world 7 gives "42,7?". The
    /// body also carries the device model, language, app version, last credentials, reachability
    /// and the current error text.
    /// </summary>
    public void ContactSupport()
    {
        string userId;
        if (GameApi.Instance.WorldId > 0)
        {
            userId = GameApi.Instance.PlayerId + "," + GameApi.Instance.WorldId;
        }
        else
        {
            userId = GameApi.Instance.PlayerId + "," + PlayerPrefs.GetInt("world", 0) + "?";
        }

        UM_ShareUtility.SendMail(
            String.Format("Mafia Empire Support {0}", userId),
            String.Format("\n\n\n\n\n\n### PLEASE DON'T MODIFY THE TEXT BELOW ###\n" +
                "UserId: {0}\n" +
                "Device: {1}\n" +
                "Loc: {2}\n" +
                "Version: {3}\n" +
                "Token: {4}\n" +
                "Connectivity: {5}\n" +
                "### ###\n\nError:\"{6}\"\n\n",
                userId, SystemInfo.deviceModel, I2.Loc.LocalizationManager.CurrentLanguageCode, Application.version, RetryCredentials, Application.internetReachability, ServerDownMessage
            ),
            "support@game-help.example"
        );
    }

    /// <summary>
    /// Clears credentials on every storage that holds them, deletes all PlayerPrefs and then signs
    /// up again through Retry, which stops any running coroutine first.
    /// </summary>
    public void DoWipe()
    {
        // Wipe was clicked, delete local config and retry
        foreach (CredentialStorage provider in CredentialProvider)
        {
            if (provider.State == CredentialStorageStates.HAS_CREDENTIALS)
            {
                provider.WipeCredentials();
            }
        }

        PlayerPrefs.DeleteAll();

        // Reuses RetryArgs from the last CreateAccount; without one this session signs up with no
        // token, as after a wipe from the picker.
        if (RetryArgs == null)
        {
            RetryArgs = new object[] { SignupTokenType.NONE, null, false };
        }
        // Retry reads RetryArgs for this action, which is why they are filled in above when
        // missing.
        RetryAction = RetryActionType.Signup;
        RetryCredentials = null;
        ServerDownMessage = null;
        Retry();
    }

    /// <summary>
    /// Chooses what Retry restarts: None does nothing, Signup runs CreateAccount, Login and Replace
    /// run Authenticate, and LoginOrSignup reruns the whole flow.
    /// </summary>
    private enum RetryActionType
    {
        None = 0,
        Signup = 1,
        Login = 2,
        Replace = 3,
        LoginOrSignup = 4
    }
}
