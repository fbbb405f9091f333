/*
 * End-to-end tests drive the game headless through TestHost, which provides a test game server.
 * Each test taps NGUI controls by object name, types into inputs, pushes server events, and then
 * checks screen text, the requests the server received, PlayerPrefs and game state. xUnit makes a
 * new AccountTests for each test, so each test gets its own web-account service, whose URL becomes
 * the game's web-account base URL and which Dispose stops. Tests whose start may stop before
 * GameMain use Launch instead of StartGame. The EngineLoop collection keeps these tests from
 * running in parallel with others that share the engine's static state.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The account: the web account (sign-up, log-in, e-mail), the login picker after a logout,
    // linking and unlinking, account deletion, a broken login's wipe or support, URL commands,
    // the player's name, the settings, error reports, assets and the debug client.
    [Collection("EngineLoop")]
    public class AccountTests : IDisposable
    {
        /// <summary>
        /// The game's sign-up, log-in, password and address requests reach this service, and the
        /// tests read its Mails and Tickets lists back.
        /// </summary>
        private readonly WebAccountService.Service web = new WebAccountService.Service();

        public AccountTests()
        {
            // Port 0 leaves the choice of port to the service's Start; the address it ends up on
            // is read from Url on the next line, before any game code asks for it.
            web.Start(0);
            ClientPlatform.RuntimeConfig.GarnetecConnect.BaseUrl = web.Url;
        }

        public void Dispose()
        {
            web.Stop();
        }

        /// <summary>
        /// Taps the named object once it exists: the first Run waits for Find to return it, and the
        /// last Run, whose condition never holds, lets 5 steps pass so the tap takes effect before
        /// the caller goes on.
        /// </summary>
        static void Tap(string name)
        {
            Assert.True(TestHost.Run(() => Start.Player.Find(name) != null), "nothing to tap: " + name);
            Assert.True(UICamera.Tap(Start.Player.Find(name)));
            TestHost.Run(() => false, 5);
        }

        /// <summary>
        /// Sets the input's text and submits it at once, without running a step; callers that need
        /// the result on screen wait afterwards with Shows or Tap.
        /// </summary>
        static void Type(string name, string text)
        {
            var input = Start.Player.Find(name).GetComponent<UIInput>();
            input.value = text;
            input.Submit();
        }

        /// <summary>
        /// Waits until the screen text contains the given text; on a timeout the whole screen is
        /// printed, so a failing assertion shows what was there instead.
        /// </summary>
        static bool Shows(string text)
        {
            bool shown = TestHost.Run(() => Start.Player.Screen().Contains(text));
            if (!shown) Console.WriteLine("SCREEN\n" + Start.Player.Screen());
            return shown;
        }

        /// <summary>
        /// Sends a server event to the game. The data is inserted unquoted, so it must already be
        /// JSON: Push(host, "X", "{\"A\":1}") sends {"Type":"EVENT","Key":"X","Data":{"A":1}}.
        /// </summary>
        static void Push(TestHost host, string key, string data)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        /// <summary>
        /// Waits until the server has received at least count requests for the action, then returns
        /// the Params of the count-th one, counting from 1; count 2 reads Received(action)[1].
        /// </summary>
        static JObject Request(TestHost host, string action, int count = 1)
        {
            Assert.True(TestHost.Run(() => host.Server.Received(action).Length >= count), "no request " + action);
            return (JObject)host.Server.Received(action)[count - 1]["Params"];
        }

        /// <summary>
        /// The credential the game stored for its login, read fresh from PlayerPrefs on each use,
        /// so it follows a wipe or a new sign-up.
        /// </summary>
        static string Token
        {
            get { return PlayerPrefs.GetString(CredentialStorage_Garnetec.CredentialKey); }
        }

        /// <summary>
        /// The link only shows as done once the server pushes GarnetecConnect naming the game's own
        /// stored token. The profile push then fills in the address, and an address change leads to
        /// a mail from the web service.
        /// </summary>
        [Fact]
        public void SettingsSignUpToTheWebAccountLinkItAndChangeTheEmail()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonSettings");
                Assert.True(Shows("No e-mail account connected"));
                Tap("SettingsAccount");
                Assert.True(Shows("Connect your account to keep your progress safe."));

                Tap("SignupButton");
                Type("EmailInput", "vito@example.com");
                Type("PasswordInput", "secret1");
                Type("PasswordInput2", "secret1");
                Tap("SignupButton");
                // The access token the web service gave at sign-up is passed on to the game server
                // in the connect request.
                string webToken = (string)Request(host, "garnetecConnect")["accessToken"];
                Assert.NotEmpty(webToken);

                Push(host, "GarnetecConnect", "{\"Token\":\"" + Token + "\",\"GarnetecId\":\"g1\"}");
                Assert.True(Shows("Your game is now connected to your e-mail account."));
                Tap("OkButton");
                Request(host, "garnetecProfile");
                Push(host, "GarnetecProfile", "{\"Id\":\"g1\",\"Email\":\"vito@example.com\"}");
                Assert.True(Shows("Connected as vito@example.com"));
                Assert.True(Shows("E-mail account connected"));

                Tap("ChangeButton");
                Type("EmailInput", "vito@famiglia.example");
                Tap("SubmitButton");
                Assert.True(Shows("We have sent a confirmation link to your new address."));
                // The web service records each mail as a line of words; a change mail names the
                // old address, then the new one.
                Assert.Contains("change vito@example.com vito@famiglia.example", web.Mails);
            }
        }

        // The start's sequence up to the first scene, for a start that may not reach GameMain.
        static void Launch(TestHost host)
        {
            // Scenes are registered before the prefs point at the test server. Scene 0, the first
            // one registered, is then loaded, and the start runs as far as the stored login
            // allows.
            Start.Scenes.Register();
            PointAt(host);
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The port comes from host.Server, so it can differ on each run.
        /// </summary>
        static void PointAt(TestHost host)
        {
            PlayerPrefs.SetString("host", "127.0.0.1");
            PlayerPrefs.SetInt("port", host.Server.Port);
        }

        /// <summary>
        /// True once GameMain is the active scene and the game API reports a logged-in connection,
        /// waiting at most 3000 steps.
        /// </summary>
        static bool InGame()
        {
            return TestHost.Run(() => SceneManager.GetActiveScene().name == "GameMain" && GameApi.Instance != null && GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN, 3000);
        }

        /// <summary>
        /// A stored credential the test server does not know stops the start at an error offering
        /// wipe or support; no sign-up is sent until the wipe is chosen.
        /// </summary>
        [Fact]
        public void AStoredTokenTheServerDoesNotKnowOffersWipeOrSupportAndTheWipeSignsUpAgain()
        {
            using (var host = new TestHost())
            {
                PlayerPrefs.SetString(CredentialStorage_Garnetec.CredentialKey, "7:unknown");
                Launch(host);
                Assert.True(Shows("Invalid account"));
                Assert.Empty(host.Server.Received("signup"));

                UICamera.Tap(Start.Player.Find("ButtonConfirm"));
                // The wipe clears every preference, the server setting too; the test's server is
                // not the one of the server list.
                PointAt(host);
                Assert.True(InGame());
                Assert.Single(host.Server.Received("signup"));
                // The credential now starts with "1:" instead of the rejected "7:", so a new one
                // was stored after the sign-up.
                Assert.StartsWith("1:", Token);
            }
        }

        /// <summary>
        /// After a web-account sign-up and link, a logout leaves the game at the login picker with
        /// the logout preference at 1. Logging in again through the web account sends a second
        /// sign-up and clears the preference.
        /// </summary>
        [Fact]
        public void LoggingOutShowsTheLoginPickerAndTheWebAccountLogsInAgain()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonSettings");
                Tap("SettingsAccount");
                Tap("LoginButton");
                Assert.True(Shows("Log in with your e-mail address and password."));
                Type("EmailInput", "carlo@example.com");
                Type("PasswordInput", "secret1");
                Tap("LoginButton");
                // The address is not known to the web service yet, so the log-in is refused before
                // the sign-up below creates it.
                Assert.True(Shows("Wrong e-mail address or password."));
                Tap("CancelButton");
                Tap("SignupButton");
                Type("EmailInput", "carlo@example.com");
                Type("PasswordInput", "secret1");
                Type("PasswordInput2", "secret1");
                Tap("SignupButton");
                Request(host, "garnetecConnect");
                Push(host, "GarnetecConnect", "{\"Token\":\"" + Token + "\",\"GarnetecId\":\"g2\"}");
                Tap("OkButton");

                Tap("LogoutButton");
                Assert.True(Shows("Choose your game"));
                Assert.Equal(1, PlayerPrefs.GetInt("logout"));
                Tap("PickGarnetec");
                Assert.True(Shows("Log in with your e-mail address and password."));
                Type("EmailInput", "carlo@example.com");
                Type("PasswordInput", "secret1");
                Tap("LoginButton");
                Assert.True(InGame());
                // The second sign-up, as StartGame sent the first; it names the web-account token
                // type and sets noCreate.
                JObject signup = Request(host, "signup", 2);
                Assert.Equal("GARNETEC", (string)signup["tokenType"]);
                Assert.True((bool)signup["noCreate"]);
                Assert.Equal(0, PlayerPrefs.GetInt("logout"));
            }
        }

        /// <summary>
        /// Two URL commands read at launch. tokenOnce logs in with the token from the URL without
        /// storing it. reset/login brings the start to the login picker, where a new game signs up
        /// a second player.
        /// </summary>
        [Fact]
        public void UrlCommandsLogInOnceWithAGivenTokenOrResetTheLoginToThePicker()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                string token = Token;
                TestHost.Reset();
                // With the stored credential deleted, the login can only use the token from the
                // URL, which is escaped for use in the URL.
                PlayerPrefs.DeleteKey(CredentialStorage_Garnetec.CredentialKey);
                Application.absoluteURL = "game://tokenOnce/" + Uri.EscapeDataString(token);
                try
                {
                    Launch(host);
                    Assert.True(InGame());
                }
                finally
                {
                    // Cleared in finally because Application.absoluteURL is static and would
                    // otherwise steer every later launch in this run.
                    Application.absoluteURL = string.Empty;
                }
                // Still only the single sign-up from StartGame: the URL login reused player 1 and
                // set adminLogin without writing the token back.
                Assert.Single(host.Server.Received("signup"));
                Assert.Equal(1L, GameApi.Instance.PlayerId);
                Assert.Equal(1, PlayerPrefs.GetInt("adminLogin"));
                Assert.Equal(string.Empty, Token);

                TestHost.Reset();
                Application.absoluteURL = "game://reset/login";
                try
                {
                    Launch(host);
                    Assert.True(Shows("Choose your game"));
                }
                finally
                {
                    Application.absoluteURL = string.Empty;
                }
                // From the picker, a new game asks for confirmation and then signs up player 2,
                // the second sign-up the server has received.
                Tap("CreateButton");
                Assert.True(Shows("Start a new game?"));
                Tap("ButtonConfirm");
                Assert.True(InGame());
                Assert.Equal(2, host.Server.Received("signup").Length);
                Assert.Equal(2L, GameApi.Instance.PlayerId);
            }
        }

        /// <summary>
        /// With the unknown credential, cancelling keeps the error and a support button. The
        /// storage list shows each provider's state and can use or wipe one. Only a press held on
        /// the logo, not a press followed by a click, wipes and signs up.
        /// </summary>
        [Fact]
        public void SupportTheStorageListAndOnlyAFullHoldOnTheLogoHandleABrokenLogin()
        {
            using (var host = new TestHost())
            {
                PlayerPrefs.SetString(CredentialStorage_Garnetec.CredentialKey, "7:unknown");
                Launch(host);
                Assert.True(Shows("Invalid account"));
                Tap("ButtonCancel");
                Assert.Equal("Invalid account", Start.Player.Find("Message").GetComponent<UILabel>().text);
                Assert.NotNull(Start.Player.Find("SupportButton"));

                // The list is filled by hand from the authentication component's providers, so the
                // labels checked below come from the same objects the assertions compare.
                var providers = UnityEngine.Object.FindObjectOfType<GameAuthentication>().CredentialProvider;
                var list = GameObject.Find("UI Root").transform.Find("ProviderList").GetComponent<UIProviderListView>();
                list.Show();
                list.PopulateWithProviders(providers);
                Assert.True(Shows("NameLabel: CredentialStorage_Garnetec\n  StateLabel: HAS_CREDENTIALS"));
                Assert.True(Shows("NameLabel: CredentialStorage_Facebook\n  StateLabel: FAILED"));
                // Use selects the last provider, the storage holding the rejected credential; Wipe
                // then empties it and the stored token.
                Tap("UseButton");
                Assert.Same(providers.Last(), list.UsedStorage);
                Assert.Equal("7:unknown", list.SelectedCredentials);
                Tap("WipeButton");
                Assert.Equal(CredentialStorageStates.NO_CREDENTIALS, providers.Last().State);
                Assert.Equal(string.Empty, Token);
                list.Hide();

                // A press released by a click after 60 steps, followed by 120 more steps, is not a
                // hold: no sign-up follows.
                GameObject logo = Start.Player.Find("Logo");
                logo.SendMessage("OnPress", true);
                TestHost.Run(() => false, 60);
                logo.SendMessage("OnClick");
                TestHost.Run(() => false, 120);
                Assert.Empty(host.Server.Received("signup"));

                // A press left held with no click; the wipe and sign-up it leads to must arrive
                // within 500 steps.
                logo.SendMessage("OnPress", true);
                // The wipe clears the server setting too; the test points it at its server again.
                Assert.True(TestHost.Run(() =>
                {
                    // The host is set again only once the wipe has removed the key, so the sign-up
                    // after the wipe goes to this test's server.
                    if (!PlayerPrefs.HasKey("host")) PointAt(host);
                    return host.Server.Received("signup").Length == 1;
                }, 500));
                Assert.True(InGame());
            }
        }

        /// <summary>
        /// The support call posts the given fields as JSON to the web service and hands back the
        /// status code; the test waits for that code, then checks it is 200 and checks the ticket
        /// body.
        /// </summary>
        [Fact]
        public void ASupportTicketIsPostedToTheWebService()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // 0 means no answer yet, until the callback sets the code.
                long status = 0;
                FFContactSupport.Instance.ContactSupport(new System.Collections.Generic.Dictionary<string, object> { { "player", GameApi.Instance.PlayerId } }, (code, message) => status = code);
                Assert.True(TestHost.Run(() => status != 0));
                Assert.Equal(200, status);
                Assert.Equal("{\"player\":1}", web.Tickets.Single());
            }
        }

        /// <summary>
        /// Confirming the Facebook link sends no facebookConnect request. A FacebookConnect pushed
        /// with this game's own token then reports another game, selects Facebook and logs in again
        /// with the same token. Disconnecting clears the Facebook credentials and the selected
        /// provider.
        /// </summary>
        [Fact]
        public void TheFacebookLinkIsDeclinedByTheStandInAndAPushedLinkRecoversTheGameThroughFacebook()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                string token = Token;
                Tap("MainMenuButtonSettings");
                Assert.True(Shows("Connect with Facebook"));
                Tap("SettingsFacebook");
                Assert.True(Shows("Connect your game to Facebook to keep your progress safe?"));
                Tap("ButtonConfirm");
                // 30 steps in which a facebookConnect request could arrive; none does.
                TestHost.Run(() => false, 30);
                Assert.Empty(host.Server.Received("facebookConnect"));

                Push(host, "FacebookConnect", "{\"Token\":\"" + token + "\",\"FacebookId\":\"fb1\"}");
                Assert.True(Shows("This Facebook account holds another game."));
                Assert.True(Shows("Disconnect Facebook"));
                Assert.True(Shows("Remove Facebook"));
                Assert.Equal("Facebook", PlayerPrefs.GetString(GameAuthentication.STORAGE_SELECTED_PROVIDER));
                Tap("ButtonOkay");
                // The first login came from the start; the second follows ButtonOkay and carries
                // the same token.
                Assert.True(TestHost.Run(() => host.Server.Received("login").Length == 2, 3000));
                Assert.True(InGame());
                Assert.Equal(token, (string)host.Server.Received("login")[1]["Params"]["token"]);
                Assert.Equal(CredentialStorage_Facebook.DEFAULT_NAME, GameAuthentication.UsedStorageName);

                Tap("MainMenuButtonSettings");
                Tap("SettingsFacebook");
                Assert.True(Shows("Disconnect your game from Facebook on this device?"));
                Tap("ButtonConfirm");
                Assert.True(Shows("The game will now restart."));
                Assert.Null(CredentialStorage_Facebook.FacebookCredentials);
                Assert.Null(ClientPlatform.StorageGetString(GameAuthentication.STORAGE_SELECTED_PROVIDER));
            }
        }

        /// <summary>
        /// The remove option only appears after a link, which the pushed GarnetecConnect makes.
        /// Removing sends garnetecDisconnect, and deleting the account sends requestAccountDelete,
        /// each after a confirmation.
        /// </summary>
        [Fact]
        public void TheWebAccountLinkIsRemovedAndTheAccountDeletionRequested()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonSettings");
                Assert.DoesNotContain("Remove e-mail account", Start.Player.Screen());
                Push(host, "GarnetecConnect", "{\"Token\":\"" + Token + "\",\"GarnetecId\":\"g3\"}");
                Tap("OkButton");
                Tap("DeleteGarnetec");
                Assert.True(Shows("Remove the e-mail account connection?"));
                Tap("ButtonConfirm");
                Request(host, "garnetecDisconnect");
                Assert.True(Shows("The e-mail account connection was removed."));
                Tap("ButtonOkay");

                Tap("DeleteAccount");
                Assert.True(Shows("Request the deletion of your account?"));
                Tap("ButtonConfirm");
                Request(host, "requestAccountDelete");
                Assert.True(Shows("Your request was received."));
            }
        }

        /// <summary>
        /// A pushed all-digit name opens the naming modal with the digits on the plate. An empty
        /// name sends nothing, a typed one is previewed and sent without useCredits, and the modal
        /// closes once the server pushes the new name.
        /// </summary>
        [Fact]
        public void AnAllDigitNameAsksForANameWithTheLicensePlateAndTheRenameClosesIt()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "PlayerNameUpdated", "{\"OldValue\":\"Player1\",\"NewValue\":\"48213\"}");
                Assert.True(Shows("Choose your name"));
                Assert.True(Shows("< District of 48213 >"));
                Tap("RenameButton");
                // Nothing has been typed yet, so the tap sends no rename request.
                Assert.Empty(host.Server.Received("renamePlayer"));

                Type("NameInput", "Vito");
                Assert.True(Shows("LabelMid: Vito"));
                Tap("RenameButton");
                JObject rename = Request(host, "renamePlayer");
                Assert.Equal("Vito", (string)rename["name"]);
                Assert.Null(rename["useCredits"]);
                Assert.True(Shows("Your name was changed."));
                Push(host, "PlayerNameUpdated", "{\"OldValue\":\"48213\",\"NewValue\":\"Vito\"}");
                Assert.True(TestHost.Run(() => GameApi.Instance.PlayerName == "Vito"));
                Assert.True(TestHost.Run(() => !Start.Player.Screen().Contains("Choose your name")));
            }
        }

        /// <summary>
        /// The analytics checkbox sends acceptTerms with Analytics false, and the pushed
        /// TermsUpdated turns analytics off. The push and gold checkboxes store 0. The tutorial
        /// switch sends acknowledgeDialog twice, and a 5-star rating stores rate_app and closes the
        /// modal.
        /// </summary>
        [Fact]
        public void SettingsKeepTheChoicesAndSendTheTermsAndTheTutorialSwitch()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonSettings");
                Assert.True(Shows("Language: English"));
                Assert.True(Shows("Version: version 1.0/"));
                Tap("LanguageEnglish");
                Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);

                Tap("Checkbox");
                Assert.False((bool)Request(host, "acceptTerms")["Analytics"]);
                Push(host, "TermsUpdated", "{\"Key\":\"Analytics\",\"NewValue\":false}");
                Assert.True(Shows("Analytics are turned off."));
                Assert.False(ClientPlatform.AnalyticsEnabled());
                Tap("ButtonOkay");

                Tap("PushCheckbox");
                Tap("GoldCheckbox");
                Assert.Equal(0, PlayerPrefs.GetInt(ClientPlatform.KeyPushEnabled));
                Assert.Equal(0, PlayerPrefs.GetInt("purchase_gold_confirmation"));
                // The default of 1 is passed, so this holds whether the operations key is stored
                // as 1 or not stored at all; the push checkbox does not set it to 0.
                Assert.Equal(1, PlayerPrefs.GetInt(ClientPlatform.KeyPushOperations, 1));

                Tap("TutorialOff");
                JObject tutorial = Request(host, "acknowledgeDialog");
                Assert.Equal("__no_tut", (string)tutorial["key"]);
                // Turning the tutorial off sends the key with no delete field; turning it on again
                // sends a second request, read with count 2, that has delete true.
                Assert.Null(tutorial["delete"]);
                Tap("TutorialOn");
                Assert.True((bool)Request(host, "acknowledgeDialog", 2)["delete"]);

                Tap("SettingsRate");
                Tap("RateStar5");
                Tap("RateFinish");
                Assert.Equal(1, PlayerPrefs.GetInt("rate_app"));
                Assert.False(UIViewManager.Instance.ModalRateApp.IsActive);
            }
        }

        /// <summary>
        /// Debug.isDebugBuild is static, so it is set back in finally; otherwise later tests would
        /// run as a debug build.
        /// </summary>
        [Fact]
        public void InADebugBuildAnExceptionShowsTheCrashModalAndTheErrorReportEndsTheSession()
        {
            using (var host = new TestHost())
            {
                Debug.isDebugBuild = true;
                try
                {
                    host.StartGame();
                    Tap("MainMenuButtonSettings");
                    var reports = UnityEngine.Object.FindObjectOfType<FFErrorHandler>();
                    // Two steps pass before the line is logged, so the debug log view can collect
                    // it; its lines end with NGUI's [-] tag, which closes a colour.
                    TestHost.Run(() => false, 2);
                    Debug.Log("logged line");
                    Assert.Contains(Start.Player.Find("DebugLog").GetComponent<UITextList>().paragraphs, line => line.EndsWith("logged line[-]"));

                    // Invoke with a 0 delay runs TestCrash through the engine loop; the crash text
                    // and the busy modal must follow.
                    UnityEngine.Object.FindObjectOfType<ExceptionCatcher>().Invoke("TestCrash", 0f);
                    Assert.True(Shows("APPLICATION CRASHED!"));
                    Assert.True(UIViewManager.Instance.BusyModal.IsActive);
                    Assert.NotNull(reports);
                }
                finally
                {
                    Debug.isDebugBuild = false;
                }
            }
        }

        [Fact]
        public void WithAnalyticsDeclinedTheErrorHandlerRemovesItself()
        {
            using (var host = new TestHost())
            {
                // Stored as 0 before the start; a handler added after the start is gone two steps
                // later.
                PlayerPrefs.SetInt("term_Analytics", 0);
                host.StartGame();
                new GameObject("FFErrorHandler").AddComponent<FFErrorHandler>();
                TestHost.Run(() => false, 2);
                Assert.Null(UnityEngine.Object.FindObjectOfType<FFErrorHandler>());
            }
        }

        // A 1x1 PNG.
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");

        /// <summary>
        /// A PNG written to a folder under persistentDataPath is downloaded through a file URL.
        /// After the file is deleted, a second request is served from the cache at once, while a
        /// request passing true ends in an error. The asset bundles and a resources text asset load
        /// too.
        /// </summary>
        [Fact]
        public void BundlesAndTexturesComeFromTheSetFolderAndTexturesAreCachedAfterwards()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                string folder = System.IO.Path.Combine(Application.persistentDataPath, "cdn");
                System.IO.Directory.CreateDirectory(folder);
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "sale.png"), Png);
                // A file URI for the folder; the slash added to BaseUrl lets "sale.png" be
                // appended as a file name.
                string url = new Uri(folder).AbsoluteUri;

                var bundles = FFAssetBundleManager.Instance;
                Assert.True(TestHost.Run(() => bundles.State == FFAssetBundleManager.DownloadState.Finished));
                Assert.NotNull(FFAssetBundleManager.GetBundle("media"));

                DownloadManager.Instance.BaseUrl = url + "/";
                Texture2D texture = null;
                DownloadJob job = DownloadManager.Instance.DownloadTexture("sale.png", t => texture = t);
                Assert.True(TestHost.Run(() => job.Done));
                Assert.Equal(1, texture.width);
                Assert.False(job.FromCache);
                System.IO.File.Delete(System.IO.Path.Combine(folder, "sale.png"));
                // No Run here: FromCache is already true on the job as returned, right after the
                // source file was deleted.
                Assert.True(DownloadManager.Instance.DownloadTexture("sale.png", t => texture = t).FromCache);
                // Asked with true, the job ends in an error now that the file is gone and hands
                // the callback null, replacing the texture of the earlier download.
                DownloadJob missing = DownloadManager.Instance.DownloadTexture("sale.png", t => texture = t, true);
                Assert.True(TestHost.Run(() => missing.Done));
                Assert.True(missing.Error);
                Assert.Null(texture);

                TextAsset servers = null;
                FFResourcesManager.LoadByName<TextAsset>("servers", asset => servers = asset);
                Assert.True(TestHost.Run(() => servers != null));
            }
        }

        // The developers' TLS test names port 5000, so test runs on one machine take it in turn: a
        // locked file in the temporary folder holds it until disposed.
        static System.IO.FileStream TakePort5000()
        {
            // Every test run on the machine uses this same path, and opening it with
            // FileShare.None throws an IOException while another run holds it open.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-port-5000.lock");
            DateTime until = DateTime.UtcNow.AddMinutes(2);
            while (true)
            {
                try
                {
                    return new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
                }
                catch (System.IO.IOException) when (DateTime.UtcNow < until)
                {
                    // Retries every 10 ms; once 2 minutes have passed, the filter turns false and
                    // the IOException reaches the test.
                    System.Threading.Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// The debug client connects over TLS to a server on port 5000, then signs up, logs in and
        /// adds a bookmark through its IMGUI panels. Afterwards every panel mode is drawn for one
        /// step with exceptions rethrown.
        /// </summary>
        [Fact]
        public void TheDebugClientRunsItsPanelsOverTlsAndTheDevelopersTestsRun()
        {
            // The lock is taken before the host and, with using, released after it, so the port
            // stays held for the whole test.
            using (TakePort5000())
            using (var host = new TestHost())
            {
                // The certificate is read from the stubs/GameServer folder, two levels above the
                // Resources root.
                var certificate = System.Security.Cryptography.X509Certificates.X509Certificate2.CreateFromPemFile(System.IO.Path.Combine(Resources.Root, "..", "..", "stubs", "GameServer", "server.pem"));
                var secure = new GameServer.Server(certificate);
                secure.Start(5000);
                try
                {
                    var failures = new System.Collections.Generic.List<string>();
                    // Exceptions logged by the game, whether as exception entries or as messages
                    // starting with "Exception:", are gathered here and must be none by the
                    // bookmark check.
                    Application.logMessageReceived += (condition, stack, type) =>
                    {
                        if (type == LogType.Exception || condition.StartsWith("Exception:")) failures.Add(condition);
                    };
                    Start.Scenes.RegisterDebug();
                    SceneManager.LoadScene(0);
                    var client = UnityEngine.Object.FindObjectOfType<ConnectionTestUI>();
                    // True once an IMGUI control of that kind has been drawn with that text, e.g.
                    // ("Box", "Debugger").
                    Func<string, string, bool> drawn = (kind, text) => GUI.Drawn.Contains(new System.Collections.Generic.KeyValuePair<string, string>(kind, text));
                    Assert.True(TestHost.Run(() => client.Api.Client.Connected));
                    // The TLS test closes its connection after the handshake; the debug client's stays.
                    Assert.Single(System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(), c => c.RemoteEndPoint.Port == 5000 && c.State == System.Net.NetworkInformation.TcpState.Established);
                    // Text is entered into the first field before Signup; after Login, a box with
                    // that text is drawn.
                    GUI.Enter(1, "Debugger");
                    GUI.Press("Signup");
                    Assert.True(TestHost.Run(() => !string.IsNullOrEmpty(client.Token) && drawn("Label", "Token: " + client.Token)));
                    GUI.Press("Login");
                    Assert.True(TestHost.Run(() => secure.Received("subscribeAreas").Length == 1 && drawn("Box", "Debugger")));
                    client.Mode = ConnectionTestUI.ModeType.BOOKMARKS;
                    GUI.Enter(1, "Camp");
                    GUI.Enter(2, "12");
                    GUI.Enter(3, "34");
                    GUI.Press("Add");
                    Assert.True(TestHost.Run(() => secure.Requests("bookmarkAdd").Length == 1));
                    // Fields 1 to 3 became the bookmark's name, x and y; world id 1 is not entered
                    // in the form.
                    Assert.Equal(new JObject { { "name", "Camp" }, { "x", 12 }, { "y", 34 }, { "worldId", 1 } }, secure.Requests("bookmarkAdd")[0], JToken.EqualityComparer);
                    Assert.Empty(failures);

                    // From here on, an exception while drawing a panel fails the test at once;
                    // each mode gets one step, and finally sets the flag back.
                    EngineLoop.RethrowExceptions = true;
                    foreach (ConnectionTestUI.ModeType mode in Enum.GetValues(typeof(ConnectionTestUI.ModeType)))
                    {
                        client.Mode = mode;
                        EngineLoop.Step();
                    }
                }
                finally
                {
                    EngineLoop.RethrowExceptions = false;
                    secure.Stop();
                }
            }
        }

        /// <summary>
        /// OverlayTest shows its text in the running game, and the collider test builds 100
        /// children under its scene root.
        /// </summary>
        [Fact]
        public void TheOverlayAndWorldColliderTestsRunInTheGame()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                var overlay = new GameObject("OverlayTest").AddComponent<OverlayTest>();
                overlay.TestSingle();
                Assert.True(Shows("ROFL"));

                var grid = new GameObject("FFWorldColliderTest");
                // The object is kept inactive while the component is added, so Sprites is set
                // before the component starts up on activation.
                grid.SetActive(false);
                var colliders = grid.AddComponent<FFWorldColliderTest>();
                colliders.Sprites = new[] { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };
                grid.SetActive(true);
                TestHost.Run(() => false, 2);
                Assert.Equal(100, colliders.SceneRoot.transform.childCount);
            }
        }

        /// <summary>
        /// Starts the game and opens the account page through the settings.
        /// </summary>
        static void OpenAccount(TestHost host)
        {
            host.StartGame();
            Tap("MainMenuButtonSettings");
            Tap("SettingsAccount");
        }

        /// <summary>
        /// Fills the three sign-up fields and taps the sign-up button; the form must already be
        /// open.
        /// </summary>
        static void SignUp(string email, string password, string repeated)
        {
            Type("EmailInput", email);
            Type("PasswordInput", password);
            Type("PasswordInput2", repeated);
            Tap("SignupButton");
        }

        /// <summary>
        /// The text of the current form's ErrorLabel, read without waiting; asynchronous errors are
        /// therefore polled with TestHost.Run.
        /// </summary>
        static string Error()
        {
            return Start.Player.Find("ErrorLabel").GetComponent<UILabel>().text;
        }

        /// <summary>
        /// Field checks come first: a bad address with a short password gives both messages
        /// together, and mismatched passwords give their own, with no mail sent for either. Then
        /// the web service's errors show for a used address, an unknown address in the
        /// forgotten-password form and a stopped service.
        /// </summary>
        [Fact]
        public void WebAccountFormsCheckTheirFieldsAndShowTheServicesErrors()
        {
            using (var host = new TestHost())
            {
                OpenAccount(host);
                Tap("SignupButton");
                SignUp("nope", "123", "123");
                Assert.Equal("Please enter a valid e-mail address. Please enter a valid password.", Error());
                SignUp("vito@example.com", "secret1", "secret2");
                Assert.Equal("The passwords do not match.", Error());
                Assert.Empty(web.Mails);
                SignUp("vito@example.com", "secret1", "secret1");
                Request(host, "garnetecConnect");
                // After the first sign-up went through, the form is opened again and the same
                // address is refused by the web service.
                Tap("SignupButton");
                SignUp("vito@example.com", "secret1", "secret1");
                Assert.True(TestHost.Run(() => Error() == "This e-mail address is already in use."));
                Tap("CancelButton");

                Tap("LoginButton");
                Type("EmailInput", "carlo@example.com");
                Tap("ForgotButton");
                Assert.True(TestHost.Run(() => Error() == "There is no account with this e-mail address."));
                Type("EmailInput", "vito@example.com");
                Tap("ForgotButton");
                Assert.True(Shows("We have sent you an e-mail to reset your password."));
                Assert.Contains("reset vito@example.com", web.Mails);
                Tap("OkButton");

                // With the service stopped, the log-in fails with the general error message.
                web.Stop();
                Type("PasswordInput", "secret1");
                Tap("LoginButton");
                Assert.True(TestHost.Run(() => Error() == "Something went wrong. Please try again."));
            }
        }

        /// <summary>
        /// PushOnRequest makes the server answer the next connect request with an API error:
        /// unconfirmed shows the confirmation screen, whose resend mails again, and assigned
        /// refuses the link.
        /// </summary>
        [Fact]
        public void AnUnconfirmedEmailIsResentAndALinkToAnotherGameIsRefused()
        {
            using (var host = new TestHost())
            {
                OpenAccount(host);
                host.Server.PushOnRequest("garnetecConnect", "{\"Type\":\"API\",\"Key\":\"unconfirmed\"}");
                Tap("SignupButton");
                SignUp("vito@example.com", "secret1", "secret1");
                Assert.True(Shows("We have sent you an e-mail. Please open the link in it to confirm your address."));
                Tap("ResendButton");
                Assert.True(Shows("E-MAIL SENT"));
                // Two confirmation mails: one from the sign-up and one from the resend.
                Assert.Equal(2, web.Mails.Count(mail => mail == "confirm vito@example.com"));
                Tap("OkButton");

                host.Server.PushOnRequest("garnetecConnect", "{\"Type\":\"API\",\"Key\":\"assigned\"}");
                // OK on the confirmation screen tries the connect again, the second request, which
                // is now answered with assigned.
                Tap("OkButton");
                Request(host, "garnetecConnect", 2);
                Assert.True(Shows("This e-mail account is already connected to another game."));
                Assert.False(GameApi.Instance.IsGarnetecConnected);
            }
        }

        /// <summary>
        /// The rename's server error appears in the modal's error label, and the modal stays open.
        /// </summary>
        [Fact]
        public void ATakenNameShowsTheServersError()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonSettings");
                Tap("SettingsRename");
                host.Server.PushOnRequest("renamePlayer", "{\"Type\":\"API\",\"Key\":\"name_taken\",\"error\":\"name_taken\"}");
                Type("NameInput", "Vito");
                Tap("RenameButton");
                Assert.True(TestHost.Run(() => Error() == "This name is already taken."));
                Assert.True(UIViewManager.Instance.ModalRenamePlayer.IsActive);
            }
        }

        /// <summary>
        /// A 2-star rating only thanks the player and marks the app as rated; skipping a later
        /// prompt stores a retry time about three days after the server time.
        /// </summary>
        [Fact]
        public void ALowRatingOnlyThanksAndALaterAnswerAsksAgainAfterTheSetDays()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonSettings");
                Tap("SettingsRate");
                Tap("RateStar2");
                Tap("RateFinish");
                Assert.True(Shows("Thank you for your rating!"));
                Assert.Equal(1, PlayerPrefs.GetInt("rate_app"));

                Tap("SettingsRate");
                long now = GameApi.Instance.GetServerTime();
                Tap("RateSkip");
                long retry = ClientPlatform.StorageGetLong("rate_app_retry");
                // 3 days in milliseconds is 3 * 86400000 = 259200000; the extra 60000 ms allows
                // for the time between reading now and the skip.
                Assert.InRange(retry - now, 3 * 86400000L, 3 * 86400000L + 60000L);
            }
        }
    }
}
