/*
 * Two builders wire account-related objects in code, filling each component's public fields and
 * tap callbacks as the inspector would. BuildAccountLoading extends the loading scene's root,
 * which must already carry a GameAuthentication; BuildAccount extends GameMain's UI root with
 * reporting, assets, the settings page and the rate and rename views. Both use the shared helpers
 * View, Child, Label and Button, plus the local RenameView, DeleteButton, Checkbox and Setter.
 * Taps reach their targets through EventDelegate by method name, so each name must match a method
 * on its target.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

namespace Start
{
    // Account: in the loading scene the credential storages (Facebook, Facebook page, then the
    // Garnetec one the code takes as the last), the web account service's handler, the support
    // client, a "UI Root" for the login picker (Resources/UiPrefabs/ModalSelectLoginProvider), the
    // wipe-or-support dialog ("ConfirmDialog"), the error display with retry and support, the
    // credential storages' list and the hold-to-reset logo. In GameMain the Facebook login, the crash modal of debug builds, assets
    // and pools, the error reports (FFErrorHandler, its report paths pointing at this machine; the
    // first exception ends the session), the settings screen opened from the bottom menu
    // ("MainMenuButtonSettings"), the rename views
    // (UIViewManager.ModalRenamePlayer, UIDialogManager.RenamePlayer) and the rate-the-app modal.
    public static partial class Scenes
    {
        /// <summary>
        /// Declaring the partial method and implementing it here makes calls to it run this body;
        /// in C#, calls to a partial method without an implementation are dropped.
        /// </summary>
        static partial void BuildAccountLoading(GameObject root);

        static partial void BuildAccountLoading(GameObject root)
        {
            // The root's GameAuthentication must list at least one storage in CredentialProvider,
            // as entry 0 is reused below.
            var authentication = root.GetComponent<GameAuthentication>();
            var facebook = new GameObject("CredentialStorageFacebook").AddComponent<CredentialStorage_Facebook>();
            facebook.StorageName = CredentialStorage_Facebook.DEFAULT_NAME;
            var facebookPage = new GameObject("CredentialStorageFacebookPage").AddComponent<CredentialStorage_FacebookPage>();
            facebookPage.StorageName = "FacebookPage";
            // The array is replaced, not extended: of the old storages only index 0 survives,
            // moved behind the two Facebook storages, and any further entries are dropped.
            authentication.CredentialProvider = new CredentialStorage[] { facebook, facebookPage, authentication.CredentialProvider[0] };

            var handler = new GameObject("GarnetecConnectHandler").AddComponent<GarnetecConnectHandler>();
            // The handler's endpoint and client credentials come from the runtime config, the same
            // base URL whose port Program starts the account service on.
            handler.BaseUrl = ClientPlatform.RuntimeConfig.GarnetecConnect.BaseUrl;
            handler.ClientId = ClientPlatform.RuntimeConfig.GarnetecConnect.ClientId;
            handler.ClientSecret = ClientPlatform.RuntimeConfig.GarnetecConnect.ClientSecret;
            new GameObject("FFContactSupport").AddComponent<FFContactSupport>();

            var uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            // View returns a UIView, so the confirmation component sits on the view's own object
            // and GameAuthentication's ConfirmDialog refers to that same view.
            var confirmation = View(uiRoot, "ConfirmDialog").gameObject.AddComponent<UIModalConfirmation>();
            confirmation.TitleLabel = Label(confirmation.gameObject, "Title");
            confirmation.TextLabel = Label(confirmation.gameObject, "Text");
            // Each button's inner Label becomes the dialog's confirm or decline label, while the
            // tap itself calls Confirm or Cancel on the dialog.
            confirmation.ConfirmLabel = Label(Button(confirmation.gameObject, "ButtonConfirm", new EventDelegate(confirmation, "Confirm")).gameObject, "Label");
            confirmation.DeclineLabel = Label(Button(confirmation.gameObject, "ButtonCancel", new EventDelegate(confirmation, "Cancel")).gameObject, "Label");
            authentication.ConfirmDialog = confirmation.GetComponent<UIView>();

            var error = Child(uiRoot, "ErrorDisplay").AddComponent<UILoadingScreenErrorDisplay>();
            error.GameAuthentication = authentication;
            error.Display = Child(error.gameObject, "Display");
            // Hidden at first; Player's screen command lists the error section only while Display
            // is active.
            error.Display.SetActive(false);
            error.Message = Label(error.Display, "Message");
            // NGUI delivers touches only to objects with a collider, so this collider is what lets
            // UIHoldToCopy on the message receive them.
            error.Message.gameObject.AddComponent<BoxCollider>();
            error.Message.gameObject.AddComponent<UIHoldToCopy>().TextToCopy = new MonoBehaviour[] { error.Message };
            // Retry and ContactSupport are called on the GameAuthentication, not on the display.
            error.RetryButton = Button(error.Display, "RetryButton", new EventDelegate(authentication, "Retry")).gameObject;
            Label(error.RetryButton, "Label", "ui.button.retry");
            error.SupportButton = Button(error.Display, "SupportButton", new EventDelegate(authentication, "ContactSupport")).gameObject;
            Label(error.SupportButton, "Label", "ui.auth.invalid_btn_support");

            var providers = Child(uiRoot, "ProviderList");
            // The list starts inactive; the tween built by Fade is the tween group's only tween.
            providers.SetActive(false);
            providers.AddComponent<UIPanel>();
            var list = providers.AddComponent<UIProviderListView>();
            providers.AddComponent<UITweenGroup>().Tweens = new UITweener[] { Fade(providers) };
            list.TableRoot = Child(providers, "TableRoot").AddComponent<UITable>();
            list.ConnectedLabel = Label(providers, "ConnectedLabel");
            list.EntryPrefab = EngineLoop.Prefab(() =>
            {
                var go = new GameObject("CredentialStorageEntry");
                var entry = go.AddComponent<UICredentialStorage>();
                entry.NameLabel = Label(go, "NameLabel");
                entry.StateLabel = Label(go, "StateLabel");
                // Inside the entry template, both buttons call the template's own
                // UICredentialStorage, through UseStorage and WipeStorage.
                entry.UseButton = Button(go, "UseButton", new EventDelegate(entry, "UseStorage")).gameObject;
                entry.WipeButton = Button(go, "WipeButton", new EventDelegate(entry, "WipeStorage")).gameObject;
                return go;
            });

            var logo = Child(uiRoot, "Logo");
            // The collider lets the logo take touches for UIHoldToReset.
            logo.AddComponent<BoxCollider>();
            logo.AddComponent<UIHoldToReset>().TriggerTime = 5f;
        }

        /// <summary>
        /// The UI root must already hold BottomMenu/MainMenu and a UIDialogManager child, since
        /// both are looked up by path and used without a null check.
        /// </summary>
        static partial void BuildAccount(GameObject uiRoot)
        {
            new GameObject("FacebookLogin").AddComponent<FacebookLogin>();
            new GameObject("ExceptionCatcher").AddComponent<ExceptionCatcher>();
            var errors = new GameObject("FFErrorHandler").AddComponent<FFErrorHandler>();
            errors.SentryPathDev = "http://dev@127.0.0.1/1";
            errors.SentryPathLive = "http://live@127.0.0.1/2";
            errors.TimeoutExitSeconds = 5f;
            var assets = new GameObject("Assets");
            string folder = new System.Uri(Application.streamingAssetsPath).AbsoluteUri;
            assets.AddComponent<FFResourcesManager>();
            assets.AddComponent<DownloadManager>().BaseUrl = folder + "/";
            assets.AddComponent<PoolBossInitialize>();

            var settings = View(uiRoot, "Settings");
            var menu = uiRoot.transform.Find("BottomMenu/MainMenu").gameObject;
            // The settings view opens through the bottom menu's button calling its Show, and
            // SettingsClose calls Hide.
            Button(menu, "MainMenuButtonSettings", new EventDelegate(settings, "Show"));
            var page = settings.gameObject;
            Label(page, "Title", "ui.settings.title");
            Button(page, "SettingsClose", new EventDelegate(settings, "Hide"));
            Label(page, "PlayerName").gameObject.AddComponent<UIPlayerNameLabel>();
            var version = Label(page, "Version");
            version.gameObject.AddComponent<UIVersion>();
            // Like the error message, the version label needs a collider to take the touches
            // UIHoldToCopy uses.
            version.gameObject.AddComponent<BoxCollider>();
            version.gameObject.AddComponent<UIHoldToCopy>().TextToCopy = new MonoBehaviour[] { version };

            // Both rename views are built alike by RenameView; the SettingsRename button opens
            // ModalRenamePlayer.
            var rename = RenameView(uiRoot, "ModalRenamePlayer");
            RenameView(uiRoot, "RenamePlayer");
            Label(Button(page, "SettingsRename", new EventDelegate(rename, "Show")).gameObject, "Label", "ui.settings.rename");

            var garnetec = Child(page, "SettingsAccount").AddComponent<UIManageGarnetecConnection>();
            garnetec.StatusLabel = Label(garnetec.gameObject, "StatusLabel");
            Button(garnetec.gameObject, null, new EventDelegate(garnetec, "ShowDialog"));
            var facebook = Child(page, "SettingsFacebook");
            Label(facebook, "Label");
            // The component is added while the delegate is built, so the tap calls StartRequest on
            // the SettingsFacebook object itself.
            Button(facebook, null, new EventDelegate(facebook.AddComponent<UIRequestFacebookConnection>(), "StartRequest"));
            DeleteButton(page, "DeleteFacebook", UISettingsDeleteConnection.ConnectionType.Facebook, "privacy.delete_connection_facebook");
            DeleteButton(page, "DeleteGarnetec", UISettingsDeleteConnection.ConnectionType.GarnetecConnect, "privacy.delete_connection_email");
            DeleteButton(page, "DeleteAccount", UISettingsDeleteConnection.ConnectionType.Account, "privacy.delete_account");

            Label(page, "Language").gameObject.AddComponent<UILanguageLabel>();
            // One button per language the localization manager lists; each keeps the language name
            // as LocalizationKey and shows it as its label without translation.
            foreach (string language in I2.Loc.LocalizationManager.GetAllLanguages())
            {
                var change = Child(page, "Language" + language).AddComponent<UIChangeLanguage>();
                change.LocalizationKey = language;
                Label(Button(change.gameObject, null, new EventDelegate(change, "DoChange")).gameObject, "Label").text = language;
            }

            var privacy = Child(page, "PrivacyAnalytics").AddComponent<UITogglePrivacySettings>();
            privacy.Terms = TermsData.TermsType.Analytics;
            // The empty key leaves this checkbox without a stored preference of its own.
            privacy.Checkbox = Checkbox(privacy.gameObject, "Checkbox", "", "privacy.analytics");
            Label(Button(page, "PrivacyPolicy", new EventDelegate(page.AddComponent<UIPrivacyPolicyLink>(), "OnClickLink")).gameObject, "Label", "privacy.policy");
            // Push and operations use ClientPlatform's key constants while gold confirmation uses
            // a literal key, so changing that literal changes which stored preference the checkbox
            // keeps.
            Checkbox(page, "PushCheckbox", ClientPlatform.KeyPushEnabled, "ui.settings.push");
            Checkbox(page, "OperationsCheckbox", ClientPlatform.KeyPushOperations, "ui.settings.operations");
            Checkbox(page, "GoldCheckbox", "purchase_gold_confirmation", "ui.settings.gold_confirmation");
            var dialogs = uiRoot.transform.Find("UIDialogManager").GetComponent<UIDialogManager>();
            // Setter binds the property setter set_TutorialEnabled with a fixed argument, so these
            // two buttons switch the tutorial on and off.
            Label(Button(page, "TutorialOn", Setter(dialogs, "set_TutorialEnabled", true)).gameObject, "Label", "ui.settings.tutorial_on");
            Label(Button(page, "TutorialOff", Setter(dialogs, "set_TutorialEnabled", false)).gameObject, "Label", "ui.settings.tutorial_off");

            var rate = View(uiRoot, "ModalRateApp").gameObject.AddComponent<UIRateUsModal>();
            rate.RetryAfterDays = 3;
            Label(rate.gameObject, "Title", "ui.rate_app.title");
            rate.RatingBar = Child(rate.gameObject, "RatingBar").AddComponent<UIStarBar>();
            rate.RatingBar.PreciseBar = Child(rate.RatingBar.gameObject, "PreciseBar").AddComponent<UISprite>();
            rate.RatingBar.FullStarsBar = Child(rate.RatingBar.gameObject, "FullStarsBar").AddComponent<UISprite>();
            // Each star button's method name is built from the loop counter, e.g. stars = 3 binds
            // RateStar3 to SetRating3 on the modal.
            for (int stars = 1; stars <= 5; stars++)
                Button(rate.gameObject, "RateStar" + stars, new EventDelegate(rate, "SetRating" + stars));
            Label(Button(rate.gameObject, "RateFinish", new EventDelegate(rate, "FinishRating")).gameObject, "Label", "ui.rate_app.rate");
            Label(Button(rate.gameObject, "RateSkip", new EventDelegate(rate, "SkipRating")).gameObject, "Label", "ui.rate_app.later");
            // The settings page can also open the rate modal directly through its UIView's Show.
            Label(Button(page, "SettingsRate", new EventDelegate(rate.GetComponent<UIView>(), "Show")).gameObject, "Label", "ui.rate_app.title");

            Button(page, "DebugReconnect", new EventDelegate(page.AddComponent<UIForceReconnect>(), "ForceReconnectNow"));
            var log = Child(page, "DebugLog");
            // The TextList field is given the UITextList on the same object.
            log.AddComponent<LogToLabel>().TextList = log.AddComponent<UITextList>();
            log.AddComponent<LogToScreen>();
        }

        /// <summary>
        /// Builds one rename modal under the UI root and returns its UIView, so a caller can bind a
        /// button to its Show.
        /// </summary>
        static UIView RenameView(GameObject uiRoot, string name)
        {
            var view = View(uiRoot, name);
            var change = view.gameObject.AddComponent<UIChangePlayerName>();
            change.ItemName = "rename_player";
            Label(view.gameObject, "Title", "ui.rename_player.title");
            var plate = view.gameObject.AddComponent<UILicensePlateGenerator>();
            plate.LabelTop = Label(view.gameObject, "LabelTop", "ui.rename_player.plate");
            plate.LabelMid = Label(view.gameObject, "LabelMid");
            plate.LabelBottom = Label(view.gameObject, "LabelBottom");
            // The chained assignment gives UIChangePlayerName and UILicensePlateGenerator the same
            // UIInput.
            plate.NameInput = change.NameInput = Child(view.gameObject, "NameInput").AddComponent<UIInput>();
            change.ErrorLabel = Label(view.gameObject, "ErrorLabel");
            Label(Button(view.gameObject, "RenameButton", new EventDelegate(change, "RequestChangeNameItem")).gameObject, "Label", "ui.rename_player.rename");
            Label(Button(view.gameObject, "RenameGoldButton", new EventDelegate(change, "RequestChangeNameGold")).gameObject, "Label", "ui.rename_player.rename_gold");
            return view;
        }

        /// <summary>
        /// A bare tappable row: the collider takes the touches and UISettingsDeleteConnection gets
        /// the connection to act on through TargetConnection; no Button helper or delegate is
        /// involved.
        /// </summary>
        static void DeleteButton(GameObject parent, string name, UISettingsDeleteConnection.ConnectionType target, string term)
        {
            var go = Child(parent, name);
            go.AddComponent<BoxCollider>();
            go.AddComponent<UISettingsDeleteConnection>().TargetConnection = target;
            Label(go, "Label", term);
        }

        // A checkbox as the settings prefab holds it: a sprite, a tap toggling it, and the
        // preference it keeps (none for "").
        static UICheckbox Checkbox(GameObject parent, string name, string key, string term)
        {
            var go = Child(parent, name);
            go.AddComponent<UISprite>();
            var checkbox = go.AddComponent<UICheckbox>();
            checkbox.Key = key;
            // The tap goes through a Button child whose delegate calls ClickTriggered, and the
            // term's label sits under that button.
            Label(Button(go, null, new EventDelegate(checkbox, "ClickTriggered")).gameObject, "Label", term);
            return checkbox;
        }

        // A button's call of a one-argument method with a fixed value, as the inspector sets it.
        static EventDelegate Setter(MonoBehaviour target, string method, object value)
        {
            var call = new EventDelegate(target, method);
            // The target method needs a parameter at index 0 to hold the fixed value, e.g.
            // TutorialOn stores true for set_TutorialEnabled.
            call.parameters[0].value = value;
            return call;
        }
    }
}
