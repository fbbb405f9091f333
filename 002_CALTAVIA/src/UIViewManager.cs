/*
 * Routes game server events to the right popup, notification or map jump, and gives other UI code
 * one place to open every screen. A single instance is kept in Instance; Start subscribes to
 * GameApi and message events and OnDestroy removes the same handlers. Most Show methods toggle a
 * view and fill it only if it ended up active. March and send-resource flows ask for confirmation
 * first, for shields, blackmailed or friendly alliances and gold spending, and run the next step
 * only from the dialog callback. Server requests go through WatchRequest, whose counter keeps
 * BusyModal visible until every watched request has finished.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using GameAnalyticsSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MessageHeader = CALTAVIA.Network.Objects.MessageHeader;

public class UIViewManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Any later instance destroys itself in Awake, so this
    /// keeps pointing at the first one.
    /// </summary>
    public static UIViewManager Instance;
    public UINotificationController Notifications;

    public UIView RecruitmentListView;
    public UIView RecruitmentTaskView;

    public UIView BuildingListView;
    public UIView BuildingUpgradeView;
    public UIView BuildingInfoView;

    public UIView StartMarchView;
    public UIView PrepareMarchView;
    public UIView ReportDetailView;
    public UIView InventoryView;
    public UIView AllianceView;
    public UIView AllianceDetailView;
    public UIView AllianceJoinView;
    public UIView ConnectionLostView;
    public UIView UserInteractionMenu;
    public UIView ModalDialogView;
    public UIView ModalBuyDialogView;
    public UIView AllianceEditProfile;
    public UIView MissionOverview;
    public UIView AllianceMemberActionView;
    public UIView AllianceMemberListResources;
    public UIView SendMessageDialog;
    public UIView HospitalView;
    public UIView Numpad;
    public UIView LevelUpModal;
    public UIView ResearchDetailView;
    public UIView SendResourcesView;
    public UIView RewardsScreen;
    public UIView DefensiveUnitsView;
    public UIView AddBookmarkView;
    public UIView PrepareSpyView;
    public UIView ResearchUpgradeView;
    public UIView TroopDetailsView;
    public UIView TroopRecallModalView;
    public UIView IncomingMarchesView;
    public UIView WorkshopView;
    public UIView ModalTeleport;
    public UIView IncomingTroopDetails;
    public UILabel DetailLabel;
    public UIView DemolishView;
    public UIView ModalPurchaseConfirmation;
    public UIView BusyModal;
    public UIView PremiumStore;
    public UIView ModalConfirmation;
    public UIView ModalRenameHero;
    public UIView ModalRenamePlayer;
    public UIView ModalSendGuestTroops;
    public UIView LegendsStore;
    public UIView EventHighscoreView;
    public UIView CasinoView;
    public UIView WantedLevelUpView;
    public UIView BoostsOverview;
    public UIView ModalChangePortrait;
    public UIView ModalRateApp;
    public UIView ModalPremiumProduct;
    public UIView WorldTransferView;
    public UIView EndgameInfoView;
    public UIView EndgameInfoTroopsView;
    public UIView SelectInstantResource;
    public UIView BlacklistView;
    public UIView PollView;
    public UIView AssignTitlesView;
    public UIView HeroView;
    public UIView ResearchOverview;
    public UIView HeroResearchOverview;

    public UIPlayerGuide PlayerGuide;
    public UIEquipmentUpgradeDialog EquipmentUpgradeDialog;
    public UIUseMultipleItems UseMultipleItemsView;
    public UIVehicleEquipmentView VehicleEquipmentView;

    public UILevelsTable LevelsTable;
    public UIView AlliancePicker;
    public UIJunkyardInfo JunkyardInfoView;
    public UIPanel OverlayPanel;

    public WorldMap Map;

    /// <summary>
    /// Set once a slot-1 product has been offered. It blocks further offers until ResetFeatured
    /// clears it.
    /// </summary>
    bool FeaturedProductShown;
    /// <summary>
    /// Becomes true the first time the headquarters is seen at level 3 or higher. Until then
    /// CheckFeaturedProduct offers nothing.
    /// </summary>
    bool ShouldShowFeaturedProduct;

    /// <summary>
    /// Casino item rewards are parked in these three fields instead of being shown at once.
    /// DelayedCasinoRewardCheck shows them later and then clears them.
    /// </summary>
    public String LastCasinoRewardType;
    public object[] LastCasinoRewardArgs;
    public RewardData[] LastCasinoRewardData;


    void Awake()
    {
        // A second manager destroys its own GameObject, so only one manager receives events and
        // holds Instance.
        if (Instance != null)
        {
            DisableLogging.Logger.LogError("UIViewManager.Instance != null. Destroying...");
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            // The inventory list is set up here in Awake, before Start runs and before any handler
            // can open the inventory view.
            InventoryView.gameObject.GetComponent<UIUserInventoryList>().Setup();
        }
    }

    /// <summary>
    /// Runs as a coroutine so it can wait before the feature checks and before telling the platform
    /// that the main UI is ready.
    /// </summary>
    IEnumerator Start()
    {
        FeaturedProductShown = false;
        ShouldShowFeaturedProduct = false;

        GameApi.Instance.OnReportAdded += HandleOnReportAdded;
        GameApi.Instance.OnForeignReport += HandleOnForeignReportAdded;
        GameApi.Instance.OnAllianceStatusChange += OnAllianceStatusChange;
        GameApi.Instance.OnHelpReceived += OnHelpReceived;
        GameApi.Instance.OnHeroLevelUp += OnHeroLevelUp;
        GameApi.Instance.OnRewardsReceived += OnRewardsReceived;
        GameApi.Instance.OnMessageReceived += OnMessageReceived;
        GameApi.Instance.OnAchievementUnlocked += OnAchievementUnlocked;
        GameApi.Instance.OnTeleportStatus += OnTeleportStatus;
        GameApi.Instance.OnHeroWantedUpdated += OnHeroWantedUpdated;
        GameApi.Instance.OnBuildingUpdated += OnBuildingUpdated;
        // Created and updated buildings share one handler, so either event can unlock the
        // headquarters-level features.
        GameApi.Instance.OnBuildingCreated += OnBuildingUpdated;

        GameApi.Instance.OnMessageSent += GameApi_Instance_OnMessageSent;

        CALTAVIA.Network.Messages.VipPointsUpdated.OnEvent += OnVipLevelUpdated;

        CALTAVIA.Network.Messages.Error.OnEvent += HandleErrorEvent;

        GameApi.Instance.OnIncomingTroopsDetails += HandleOnIncomingTroopsDetails;
        GameApi.Instance.IncomingCollisions.OnTroopsCollisionBegin += HandleOnTroopsCollisionBegin;

        OverlayPanel.gameObject.SetActive(true);
        GameApi.Instance.OnLoginStatus += OnApiConnection;
        // Called once by hand with the current status, because the subscription above only reports
        // later changes. If the client is not logged in when this screen starts, it leaves at
        // once.
        OnApiConnection(GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN);

        GameApi.Instance.OnStoreUpdated += HandleOnStoreUpdated;

        // just a moment wait for api
        yield return new WaitForSeconds(0.3f);

        // The headquarters lookup and the stored flags are only checked after the short wait
        // above.
        CheckHqRequiredFeatures();

        // One frame of cushion
        yield return null;

        ClientPlatform.MainUIReady();
    }

    void GameApi_Instance_OnMessageSent(int count)
    {
        // The count passed by the event is not used, so the same text appears for any number of
        // sent messages.
        Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.message_sent"));
    }

    public void ResetFeatured()
    {
        FeaturedProductShown = false;
        ShouldShowFeaturedProduct = false;
    }

    void CheckFeaturedProduct()
    {
        // Every condition must hold at once. If the purchase service is not yet connected, the
        // check runs again on the next store update through HandleOnStoreUpdated.
        if (!FeaturedProductShown && ShouldShowFeaturedProduct && ClientPlatform.PurchaseServiceConnected && !UIOverlay.Instance.IsShowing)
        {
            var store = GameApi.Instance.Store;

            // Only the first product in store order whose display slot is 1 is offered. If none
            // matches, the method logs and changes no flag.
            foreach (var v in store.Products)
            {
                if (v.display.slot == 1)
                {
                    FeaturedProductShown = true;
                    ShowPremiumProduct(v);
                    return;
                }
            }

            DisableLogging.Logger.Log("No product to feature found.");
        }
    }

    void HandleOnStoreUpdated(GameApi.StoreData store)
    {
        CheckFeaturedProduct();
    }

    void OnDestroy()
    {
        // Removes each subscription made in Start, so GameApi holds no handler of a destroyed
        // manager. Any handler added in Start needs a matching removal here.
        GameApi.Instance.OnReportAdded -= HandleOnReportAdded;
        GameApi.Instance.OnForeignReport -= HandleOnForeignReportAdded;
        GameApi.Instance.OnAllianceStatusChange -= OnAllianceStatusChange;
        GameApi.Instance.OnHelpReceived -= OnHelpReceived;
        GameApi.Instance.OnHeroLevelUp -= OnHeroLevelUp;
        GameApi.Instance.OnRewardsReceived -= OnRewardsReceived;
        GameApi.Instance.OnMessageReceived -= OnMessageReceived;
        GameApi.Instance.OnAchievementUnlocked -= OnAchievementUnlocked;
        GameApi.Instance.OnTeleportStatus -= OnTeleportStatus;
        GameApi.Instance.OnHeroWantedUpdated -= OnHeroWantedUpdated;
        GameApi.Instance.OnBuildingUpdated -= OnBuildingUpdated;
        GameApi.Instance.OnBuildingCreated -= OnBuildingUpdated;

        GameApi.Instance.OnMessageSent -= GameApi_Instance_OnMessageSent;

        CALTAVIA.Network.Messages.VipPointsUpdated.OnEvent -= OnVipLevelUpdated;

        CALTAVIA.Network.Messages.Error.OnEvent -= HandleErrorEvent;

        GameApi.Instance.OnIncomingTroopsDetails -= HandleOnIncomingTroopsDetails;
        GameApi.Instance.IncomingCollisions.OnTroopsCollisionBegin -= HandleOnTroopsCollisionBegin;

        GameApi.Instance.OnLoginStatus -= OnApiConnection;

        GameApi.Instance.OnStoreUpdated -= HandleOnStoreUpdated;

        // The shared view stack is cleared so that a later manager starts with no stale views.
        UIView.ResetViewStack();
    }

    void OnApiConnection(bool connected)
    {
        if (!connected)
        {
            // Reconnection is turned off before scene 1 is loaded, so the connection does not try
            // to come back while the scene changes.
            GameApi.Instance.Client.Connection.ShouldEstablish = false;
            SceneManager.LoadScene(1);
        }
    }

    void CheckHqRequiredFeatures()
    {
        // Called after the short start-up wait and again on every building created or updated, so
        // each rule below checks its own stored flag to act only once.
        var hq = GameApi.Instance.GetBuildingByKey("hq");

        // A missing "rate_app" value reads as -1 and passes the check. A missing retry time reads
        // as -1, so any server time passes it too. For example, with the headquarters at level 4
        // and nothing stored, the rate-app modal opens.
        if (hq != null && hq.Level >= 4
            && ClientPlatform.StorageGet("rate_app", -1) < 1
            && GameApi.Instance.GetServerTime() >= ClientPlatform.StorageGetLong("rate_app_retry", -1))
        {
            ModalRateApp.Show();
        }

        if (hq != null && hq.Level >= 3)
        {
            // The stored flag makes the "hq_lvl3" tracking event fire once per stored profile,
            // even though this check runs on every building update.
            if (ClientPlatform.StorageGet("appslfyer_hq_tracked", -1) < 1)
            {
                AppsFlyerInit.TrackEvent("hq_lvl3");
                ClientPlatform.StorageSet("appslfyer_hq_tracked", 1);
            }

            // The featured product is armed only once. After that, store updates do the re-checks
            // through HandleOnStoreUpdated.
            if (!ShouldShowFeaturedProduct)
            {
                ShouldShowFeaturedProduct = true;
                CheckFeaturedProduct();
            }
        }
    }

    void OnBuildingUpdated(PlayerBuilding building)
    {
        CheckHqRequiredFeatures();
    }

    void OnVipLevelUpdated(CALTAVIA.Network.Messages.VipPointsUpdated data)
    {
        // A higher level means a level-up. The same level with fewer points is shown as VIP time
        // running out. Any other change shows nothing.
        if (data.Data.NewLevel > data.Data.OldLevel)
        {
            ShowNotification(GarnetecLocalization.GetFormattedValue("ui.vip_level_up"));
        }
        else if (data.Data.NewLevel == data.Data.OldLevel && data.Data.NewPoints < data.Data.OldPoints)
        {
            ShowNotification(GarnetecLocalization.GetFormattedValue("ui.vip_time_up"));
        }
    }

    void OnHeroWantedUpdated(float wanted, float wantedOld)
    {
        // Only whole wanted levels count. Going from 2.7 to 3.1 floors to 2 and 3 and opens the
        // view, while going from 2.1 to 2.9 stays at 2 and shows nothing.
        var o = Mathf.FloorToInt(wantedOld);
        var n = Mathf.FloorToInt(wanted);

        if (n > o)
        {
            WantedLevelUpView.Show();
        }
    }

    void HandleOnTroopsCollisionBegin(CALTAVIA.Network.Objects.IncomingTroops troops)
    {
       ShowModalConfirmation(
            GarnetecLocalization.GetFormattedValue("ui.collision_warning_title"),
            GarnetecLocalization.GetFormattedValue("ui.collision_warning_message"),
            (bool ok) =>
                {
                    if (ok)
                    {
                        // The recall goes through WatchRequest, so the busy modal covers it until
                        // the server answers.
                        WatchRequest(GameApi.Instance.RecallCollidingTroops(troops.Id));
                    }
                    else
                    {
                        ModalConfirmation.Hide();
                    }
                }
        );
    }

    /// <summary>
    /// Status 1 means success and -1 means error. Any other status is ignored.
    /// </summary>
    void OnTeleportStatus(int status, TeleportStatus data = null)
    {
        switch (status)
        {
            case 1:
                UIView.CloseAllViews();
                // The status data decides both flags: with data the city tile is preselected and
                // the world view is forced, and without data the camera only moves.
                JumpToCoordinates(GameApi.Instance.PlayerCity.X, GameApi.Instance.PlayerCity.Y, data != null, data != null);
                break;
            case -1:
                Instance.ShowModal(GarnetecLocalization.GetFormattedValue("ui.teleport_error_title"),
                    GarnetecLocalization.GetFormattedValue("ui.teleport_error_body"));
                break;
        }
    }

    private void OnAchievementUnlocked(CALTAVIA.Network.Messages.AchievementUnlocked.EventData data)
    {
        // The mission text comes from the key "mission.{Category}_{Type}", formatted with the
        // achievement value and key, and is then placed inside the "ui.mission_complete" text.
        string rewardText = GarnetecLocalization.GetFormattedValue(string.Format("mission.{0}_{1}", data.Category, data.Type), data.Value, data.Key);
        DisableLogging.Logger.Log("L: " + rewardText);
        ShowNotification(GarnetecLocalization.GetFormattedValue("ui.mission_complete", rewardText));
    }

    void AddDetailTextline(string text)
    {
        // Each call appends a line, and this method never clears the label.
        DetailLabel.text += text + "\n";
    }

    void HandleOnIncomingTroopsDetails(IncomingTroopsDetails details)
    {
        IncomingTroopDetails.Show();
        // The view is shown before its component is initialized, with no IsActive check between
        // them.
        IncomingTroopDetails.GetComponent<UITroopDetailReport>().Initialize(details);
    }

    void HandleErrorEvent(CALTAVIA.Network.Messages.Error data)
    {
        // The "not yet" answer to the daily login is expected and is dropped without any message.
        if (data.Action == "dailyLogin" && data.Key == "not_yet")
        {
            return;
        }

        if ((data.Action == "invitationAccept" || data.Action == "joinAlliance") &&
            (data.Key == "memberlimit_exceeded" || data.Key == "alliance_closed"))
        {
            ShowNotification(GarnetecLocalization.GetFormattedValue("error.joinAlliance." + data.Key));
        }
        else if (data.Action == "dispatchSpy" && data.Key == "not_enough_resources")
        {
            ShowNotification(GarnetecLocalization.GetFormattedValue("error.not_enough_resources"));
        }
        else if ((data.Action == "blackmailingAccept" && data.Key == "MAX_TOTAL_TAX_RATE_exceeded") ||
                 (data.Action == "blackmailingCreate" && data.Key == "MAX_OUTGOING_RELATIONS_exceeded"))
        {
        }
        else
        {
            // The generic path builds "error.{Action}.{Key}". For Action "upgrade" and Key "busy"
            // it looks up "error.upgrade.busy". Errors with no such text are sent to GameAnalytics
            // as warnings and are not shown to the player.
            if (GarnetecLocalization.HasKey(string.Format("error.{0}.{1}", data.Action, data.Key)))
            {
                ShowNotification(GarnetecLocalization.GetFormattedValue(string.Format("error.{0}.{1}", data.Action, data.Key)));
            }
            else
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "ServerError" + data.Action + "\n" + data.Key);
            }
        }
    }

    public void OnRewardsReceived(string type, object[] args, RewardData[] rewards)
    {
        if (type == "casinoItem") // prevents displaying the modal, because the view does it for us.
        {
            LastCasinoRewardType = type;
            LastCasinoRewardArgs = args;
            LastCasinoRewardData = rewards;
            return;
        }

        else if (type == "casinoBox")
        {
            // Casino box and research rewards also return early and open no rewards screen.
            return;
        }

        else if (type == "ResearchComplete")
        {
            return;
        }

        else if (type == "AchievementClaimed")
        {
            // Achievement rewards appear as a notification, not as the rewards screen.
            ShowNotification(rewards);
        }
        else if (type == "presentClaimed" && args.Length > 0 && "6day_retention".Equals(args[0]))
        {
        }
        else
        {
            RewardsScreen.Show();
            // Initialize runs only if Show left the screen active.
            if (RewardsScreen.IsActive)
            {
                RewardsScreen.GetComponent<UIRewardsReceived>().Initialize(type, args, rewards);
            }
        }
    }

    public void DelayedCasinoRewardCheck()
    {
        // A waiting casino box comes first. When it exists, the parked casino rewards are dropped
        // without being shown, because the fields are cleared below either way.
        if (!CasinoView.IsActive
            // and only if there's actually a reward
            && GameApi.Instance.CasinoBox != null)
        {
            ShowNotification(GarnetecLocalization.GetFormattedValue("ui.casino_box_ready"));
        }
        else if (!CasinoView.IsActive && LastCasinoRewardData != null)
        {
            RewardsScreen.Show();
            if (RewardsScreen.IsActive)
            {
                RewardsScreen.GetComponent<UIRewardsReceived>().Initialize(LastCasinoRewardType, LastCasinoRewardArgs, LastCasinoRewardData);
            }
        }

        // The parked data is cleared on every call, including while the casino view is open. A
        // later call then has nothing left to show.
        LastCasinoRewardType = null;
        LastCasinoRewardArgs = null;
        LastCasinoRewardData = null;
    }

    void OnMessageReceived(string id, string sender, string subject)
    {
        List<string> msgs = new List<string>();
        msgs.Add(GarnetecLocalization.GetFormattedValue("ui.message_received", sender, subject));
        ShowNotification(msgs);
    }

    void OnHelpReceived(string name)
    {
        List<string> msgs = new List<string>();
        msgs.Add(GarnetecLocalization.GetFormattedValue("ui.alliance_help_received", name));
        ShowNotification(msgs);
    }

    void OnHeroLevelUp(int newLevel, int oldLevel, int power, int credits, int skillPoints)
    {
        LevelUpModal.Show();
        if (LevelUpModal.IsActive)
        {
            LevelUpModal.GetComponent<UILevelUp>().Initialize(power, credits, skillPoints);
        }
    }

    void OnAllianceStatusChange(AllianceStatus status)
    {
    }

    void Update()
    {
        if (GameApi.Instance != null)
        {
            // Polled every frame, so the connection-lost view follows the login status with at
            // most one frame of delay, both when the connection drops and when it returns.
            if (GameApi.Instance.ConnectionStatus != GameApi.ConnectionStatusType.LOGIN && !ConnectionLostView.IsActive)
            {
                ConnectionLostView.Show();
            }
            else if (GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN && ConnectionLostView.IsActive)
            {
                ConnectionLostView.Hide();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape first closes the topmost view. Only when no view was left to close does it
            // ask whether to quit the application.
            if (!UIView.HideTopmostView())
            {
                ShowModalConfirmation("EXIT GAME", "Do you want to exit Mafia Empire?", delegate(bool confirmed)
                {
                    if (confirmed)
                    {
                        Debug.Log("User requested application shutdown.");
                        Application.Quit();
                    }
                }
                );
            }
        }
    }

    public void JumpToMarch(PlayerTroops troops)
    {
        // An idling troop stands still, so jumping to its coordinates is enough. The default
        // arguments also preselect its tile and force the world view.
        if (troops.Idling)
        {
            JumpToCoordinates(troops.X, troops.Y);            
        }
        else
        {
            // Stopping coroutines cancels any TrySelectTile still waiting from an earlier jump.
            StopAllCoroutines();

            UIView.CloseAllViews();

            if (!UISwitchMapView.Instance.IsWorldView)
            {
                UISwitchMapView.Instance.Switch();
            }

            // The awaited id is cleared first and set again only when the troop cannot be selected
            // right now.
            WorldMapTroops.AwaitedTroopId = null;

            var mapTroopInfo = MapTroop.GetTroopById(troops.Id);
            // The troop is selected directly only if its map object exists and lies in the map's
            // current cell. Otherwise its id is recorded and the camera moves to where it should
            // be now.
            if (mapTroopInfo != null && Map.CurrentCellContainsWorldPointRelated(mapTroopInfo.transform))
            {
                UIWorldMapHandler.Select(mapTroopInfo);
            }
            else
            {
                WorldMapTroops.AwaitedTroopId = troops.Id;

                // The position is estimated from the march and the server time, then rounded to
                // whole map coordinates for the camera.
                var est = GameApi.Instance.GetEstimatedTroopsPosition(troops, GameApi.Instance.GetServerTime());
                Map.CameraJump(Mathf.RoundToInt(est.x), Mathf.RoundToInt(est.y));
            }
        }
    }

    public void JumpToMarch(IncomingTroops troops)
    {
        StopAllCoroutines();

        UIView.CloseAllViews();

        if (!UISwitchMapView.Instance.IsWorldView)
        {
            UISwitchMapView.Instance.Switch();
        }

        WorldMapTroops.AwaitedTroopId = troops.Id;

        // The progress fraction places the camera between the start and the target. With start
        // (10,20), target (30,40) and progress 0.25, the camera jumps to (15,25).
        var t = GameApi.GetTroopsProgress(troops.Start, troops.End, troops.ProgressTime, troops.Progress, GameApi.Instance.GetServerTime());
        var v = Vector2.Lerp(new Vector2(troops.FromX, troops.FromY), new Vector2(troops.X, troops.Y), t);
        Map.CameraJump(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));
    }

    public void JumpToCoordinates(int x, int y, bool preselect = true, bool forceWorldView = true)
    {
        // Stops earlier tile-selection retries, so only the newest target keeps being retried.
        StopAllCoroutines();

        WorldMapTroops.AwaitedTroopId = null;

        UIWorldMapHandler.Deselect();

        UIView.CloseAllViews();

        // When forceWorldView is false and the base view is showing, the view is not switched, but
        // the world camera still moves.
        if (!UISwitchMapView.Instance.IsWorldView)
        {
            if (forceWorldView)
            {
                UISwitchMapView.Instance.Switch();
            }
        }

        Map.CameraJump(x, y);

        if (preselect)
        {
            StartCoroutine(TrySelectTile(x, y));
        }
    }

    /// <summary>
    /// Tries once per frame with no frame limit. It ends only when Select succeeds or when
    /// StopAllCoroutines runs on the next jump.
    /// </summary>
    IEnumerator TrySelectTile(int x, int y)
    {
        while (!UIWorldMapHandler.Select(x, y))
        {
            yield return null;
        }
    }

    public void ForceShowWorldView()
    {
        if (!UISwitchMapView.Instance.IsWorldView)
        {
            UISwitchMapView.Instance.Switch();
        }
    }

    public void ForceShowBaseView()
    {
        if (UISwitchMapView.Instance.IsWorldView)
        {
            UISwitchMapView.Instance.Switch();
        }
    }

    void HandleOnReportAdded(PlayerReport report, bool isNew)
    {
        if (isNew)
        {
            DisableLogging.Logger.Log("New report!");
            // A missing setting reads as 1, so new reports open automatically unless a different
            // value has been stored.
            if (ClientPlatform.StorageGet("auto_show_reports", 1) == 1)
            {
                ShowReportView(report);
            }
        }
    }

    void HandleOnForeignReportAdded(PlayerReport report, bool isNew)
    {
        if (isNew)
        {
            DisableLogging.Logger.Log("New report!");
            // New foreign reports always open, with no stored setting to turn them off.
            ShowReportView(report, true);
        }
    }

    public void ShowRecruitmentList()
    {
        RecruitmentListView.Toggle();
    }

    public void ShowBlacklist()
    {
        BlacklistView.Toggle();
    }

    [ContextMenu("Polls")]
    public void ShowPolls()
    {
        PollView.Toggle();
    }

    /// <summary>
    /// Each reward writes its own text and icon entries into one dictionary, so all rewards appear
    /// in a single notification.
    /// </summary>
    public void ShowNotification(IEnumerable<RewardData> rewardz)
    {
        var dict = new Dictionary<string, string>();
        foreach (var reward in rewardz)
        {
            reward.AddTo(dict);
        }

        ShowNotification(dict);
    }

    public void ShowNotification(Dictionary<string, string> textIconList)
    {
        // Every ShowNotification overload ends here. Keys are the texts and values are icon names.
        Notifications.ShowNotification(textIconList);
    }

    public void ShowNotification(List<string> textList)
    {
        System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
        foreach (string v in textList)
        {
            // Texts become dictionary keys with an empty icon. Dictionary.Add throws on a repeated
            // key, so the list must not contain the same text twice.
            dict.Add(v, string.Empty);
        }

        Notifications.ShowNotification(dict);
    }

    public void ShowNotification(string text)
    {
        System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
        dict.Add(text, string.Empty);

        Notifications.ShowNotification(dict);
    }

    public void ShowRecruitmentTaskView(UnitDefinition unitDefinition)
    {
        // Toggle closes the view if it was open. The unit is set only when the view is now active,
        // so a second call closes the view without changing it.
        RecruitmentTaskView.Toggle();

        if (RecruitmentTaskView.IsActive)
        {
            RecruitmentTaskView.GetComponent<UIRecruitSoldiers>().Unit = unitDefinition;
            RecruitmentTaskView.GetComponent<UIRecruitSoldiers>().OnUnitSet();
        }
    }

    public void AddBookmark(int x, int y)
    {
        GameApi api = GameApi.Instance;
        AddBookmarkView.Toggle();

        if (AddBookmarkView.IsActive)
        {
            // The bookmark gets the coordinates clamped into the world and the world id for the
            // raw coordinates.
            AddBookmarkView.GetComponent<UICreateBookmark>().Initialize(api.ToClampedWorldCoordsX(x), api.ToClampedWorldCoordsY(y), api.WorldIdForCoordinates(x, y));
        }
    }

    public void ShowBuildingListView(List<BuildingDefinition> buildings)
    {
        BuildingListView.Toggle();

        if (BuildingListView.IsActive)
        {
            BuildingListView.GetComponent<UIBuildingListView>().Populate(buildings);
        }
    }

    public void ShowBuildingUpgradeView(BuildingDefinition building, int level)
    {
        BuildingUpgradeView.Toggle();

        if (BuildingUpgradeView.IsActive)
        {
            BuildingUpgradeView.GetComponent<UIBuildingUpgradeView>().SetBuilding(building, level);
        }
    }

    public void ShowResearchUpgradeView(ResearchDefinition research, int level)
    {
        ResearchUpgradeView.Toggle();

        if (ResearchUpgradeView.IsActive)
        {
            ResearchUpgradeView.GetComponent<UIResearchUpgradeView>().SetResearch(research, level);
        }
    }

    public void ShowWorkshopView()
    {
        // Unlike the toggling views, this only opens and never closes an open workshop.
        if (!WorkshopView.IsActive)
        {
            WorkshopView.Toggle();
        }
    }

    public void ShowBuildingInfoView(BuildingInstance building)
    {
        BuildingInfoView.Toggle();

        if (BuildingInfoView.IsActive)
        {
            BuildingInfoView.GetComponent<UIBuildingDetailView>().Initialize(building);
        }
    }

    public void ShowStartMarchView(MarchType type, int targetX, int targetY, int vehicleId, bool aggreedToLooseShield)
    {
        StartMarchView.Toggle();

        if (StartMarchView.IsActive)
        {
            StartMarchView.GetComponent<UIStartMarch>().InitializeMarchView(type, targetX, targetY, vehicleId, aggreedToLooseShield);
        }
    }

    public void ShowPrepareMarchView(MarchType type, int targetX, int targetY, TileType tile, bool okToLooseShield = false)
    {
        // The checks run in this order. A shielded target, read from the currently selected map
        // info and not from targetX and targetY, only shows a notice. Next comes the player's
        // holiday shield, then a regular shield for a hostile action. Confirming either shield
        // dialog goes on with okToLooseShield set to true.
        if (UIWorldMapHandler.CurrentInfo.IsShielded())
        {
            ShowNotification(GarnetecLocalization.GetFormattedValue("ui.target_shielded"));
        }
        else if (!okToLooseShield && GameApi.Instance.IsHolidayShielded)
        {
            ShowModalConfirmation(
                GarnetecLocalization.GetFormattedValue("ui.cancel_holidayShield_title"),
                GarnetecLocalization.GetFormattedValue("ui.cancel_holidayShield_body",
                    (int)((GameApi.Instance.PlayerCity.Shield - GameApi.Instance.GetServerTime()) / 1000)),
                (bool ok) => { if (ok) ProceedShowPrepareMarchView(type, targetX, targetY, tile, true); });
        }
        else if (!okToLooseShield && IsHostileAction(type, tile, targetX, targetY) && GameApi.Instance.IsShielded)
        {
            // Here the title and body are keys translated by ShowModalConfirmation, while the
            // holiday dialog above passes text that is already localized.
            ShowModalConfirmation(
                "ui.cancel_shield_title",
                "ui.cancel_shield_body",
                (bool ok) => { if (ok) ProceedShowPrepareMarchView(type, targetX, targetY, tile, true); }, true);
        }
        else
        {
            ProceedShowPrepareMarchView(type, targetX, targetY, tile, okToLooseShield);
        }
    }

    /// <summary>
    /// The result of InterceptIfShielded. DOES_NOT_APPLY means no shield was involved. YES and NO
    /// give the player's answer.
    /// </summary>
    public enum ShieldLossOk
    {
        DOES_NOT_APPLY, YES, NO
    }

    /// <summary>
    /// The callback always runs once: at once with DOES_NOT_APPLY, or later from the dialog. A
    /// holiday shield is checked first. A regular shield is skipped when onlyIfHolidayShield is
    /// true.
    /// </summary>
    public void InterceptIfShielded(Action<ShieldLossOk> callbackResult, bool onlyIfHolidayShield = false)
    {
        if (GameApi.Instance.IsHolidayShielded)
        {
            ShowModalConfirmation(
                GarnetecLocalization.GetFormattedValue("ui.cancel_holidayShield_title"),
                GarnetecLocalization.GetFormattedValue("ui.cancel_holidayShield_body",
                    (int)((GameApi.Instance.PlayerCity.Shield - GameApi.Instance.GetServerTime()) / 1000)),
                (bool ok) =>
                {
                    callbackResult(ok ? ShieldLossOk.YES : ShieldLossOk.NO);
                });
        }
        else if (GameApi.Instance.IsShielded && !onlyIfHolidayShield)
        {
            ShowModalConfirmation(
                "ui.cancel_shield_title",
                "ui.cancel_shield_body",
                (bool ok) => { callbackResult(ok ? ShieldLossOk.YES : ShieldLossOk.NO); }, true);
        }
        else
        {
            callbackResult(ShieldLossOk.DOES_NOT_APPLY);
        }
    }

    void ProceedShowPrepareMarchView(MarchType type, int targetX, int targetY, TileType tile, bool okToLooseShield = false)
    {
        // Initialized only if Toggle left the view open, so a second call closes an open march
        // view.
        PrepareMarchView.Toggle();

        if (PrepareMarchView.IsActive)
        {
            PrepareMarchView.GetComponent<UIPrepareMarchView>().InitializePrepareMarchView(type, targetX, targetY, tile, okToLooseShield);            
        }
    }

    public void ShowReportView(PlayerReport report, bool foreign = false)
    {
        // Show is used instead of Toggle, so a new report replaces what an open report view shows
        // and does not close it.
        ReportDetailView.Show();

        if (ReportDetailView.IsActive)
        {
            ReportDetailView.GetComponent<UIReportDetail>().InitializeReport(report, foreign);
        }
    }

    public void ShowInventory()
    {
        InventoryView.Toggle();

        if (InventoryView.IsActive)
        {
        }
    }

    public void ShowMissionOverview()
    {
        MissionOverview.Toggle();

        if (MissionOverview.IsActive)
        {
        }
    }

    public void ShowAllianceView()
    {
        // Players with an alliance get their alliance view. Players without one get the join view.
        if (GameApi.Instance.Alliance != null)
        {
            AllianceView.Toggle();
        }
        else
        {
            AllianceJoinView.Toggle();
        }
    }

    public void StartTeleport(int x, int y)
    {
        var api = GameApi.Instance;

        // The teleport modal is opened only from this callback, so a declined shield dialog ends
        // the teleport.
        Action<bool> teleport = delegate (bool ok)
        {
            if (ok)
            {
                ModalTeleport.Toggle();

                if (ModalTeleport.IsActive)
                {
                    ModalTeleport.GetComponent<UITeleportDistrictModal>().Initialize(x, y);
                }
            }
        };

        var wid = api.WorldIdForCoordinates(x, y);

        // The shield warning appears only when the player is in their city's world and the target
        // lies in another world. Teleports inside the city world, or from elsewhere, go ahead with
        // no question.
        if (api.IsShielded && wid != api.CityWorldId && api.WorldId == api.CityWorldId)
        {
            ShowModalConfirmation(
                "ui.cancel_shield_title",
                "ui.cancel_shield_body",
                 teleport,
                true);
        }
        else
        {
            teleport(true);
        }
    }

    public void ShowJoinAllianceView()
    {
        AllianceJoinView.Toggle();
    }

    public void ShowAllianceDetailView(long allianceId, IAllianceResult searchRecord = null)
    {
        AllianceDetailView.Toggle();

        if (AllianceDetailView.IsActive)
        {
            if (searchRecord != null)
            {
                AllianceDetailView.GetComponent<UIAllianceDetail>().InitializeDetails(allianceId, searchRecord.GetDisplayName(), searchRecord.GetMembercount(), searchRecord.GetPower());
            }
            else
            {
                // Without a search record, the view starts with an empty name and zero members and
                // power.
                AllianceDetailView.GetComponent<UIAllianceDetail>().InitializeDetails(allianceId, string.Empty, 0, 0);
            }
        }
    }

    public void ShowAllianceEditProfile()
    {
        // Only the alliance leader can open the editor. The details are cleared before Initialize
        // so the view starts fresh.
        if (GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER)
        {
            AllianceEditProfile.Toggle();

            if (AllianceEditProfile.IsActive)
            {
                var editView = AllianceEditProfile.GetComponent<UIAllianceEdit>();
                editView.CurrentDetails = null;
                editView.Initialize();
            }
        }
    }

    public void ShowOwnTroopDetails(PlayerTroops troop)
    {
        TroopDetailsView.Toggle();

        if (TroopDetailsView.IsActive)
        {
            TroopDetailsView.GetComponent<UITroopDetails>().Initialize(troop);
        }
    }

    public void ShowEventHighscore(long eventId, GameEventClassType type, string subtitle)
    {
        EventHighscoreView.Toggle();

        if (EventHighscoreView.IsActive)
        {
            EventHighscoreView.GetComponent<UIEventHighscore>().Initialize(eventId, type, subtitle);
        }
    }

    public void ShowPrepareSpyDialog(bool shieldLossOk)
    {
        // The flag is set before Toggle, so it is already in place when the dialog opens.
        PrepareSpyView.GetComponent<UISendSpyDialog>().ShieldLossOk = shieldLossOk;
        PrepareSpyView.Toggle();
    }

    public void ShowDemolishView()
    {
        DemolishView.Toggle();
    }

    public void ShowSendResourcesView(string memberName, long memberId, int targetX = 0, int targetY = 0)
    {
        // When the operation limit is reached, only a notification appears and no request is sent.
        if (GameApi.Instance.OperationLimitReached)
        {
            ShowNotification(GarnetecLocalization.GetFormattedValue("ui.notification_operation_limit"));
        }
        else
        {
            // Only a holiday shield triggers a question here. Any answer except NO fetches the
            // member's transfer info through the busy-tracked request.
            Instance.InterceptIfShielded((ShieldLossOk result) =>
                {
                    if (result != ShieldLossOk.NO)
                    {
                        WatchRequest(GameApi.Instance.GetResourceTransferInfo(memberId, (string error, ResourceTransferInfo.EventData data) =>
                            {
                                // A null or empty error means success. The view then receives the
                                // name and coordinates from the server, and a flag that is true
                                // only when the player agreed to lose the shield.
                                if (string.IsNullOrEmpty(error))
                                {
                                    SendResourcesView.Show();

                                    if (SendResourcesView.IsActive)
                                    {
                                        SendResourcesView.GetComponent<UISendResources>().Initialize(data.Name, memberId, data.X, data.Y, result == ShieldLossOk.YES);
                                    }
                                }
                                else if (error != null)
                                {
                                    int errorType;
                                    // Server error codes are grouped into four messages. Codes not
                                    // in this table show nothing.
                                    if (new Dictionary<string, int>(7)
                                        {
                                            {"no_such_player", 0},
                                            {"target_is_visiting_different_world", 0},
                                            {"player_is_visiting_different_world", 0},
                                            { "resource_transfer_required", 1},
                                            { "target_resource_transfer_required", 1},
                                            { "target_holiday_shield_active", 2},
                                            {"target_denied", 3}

                                        }.TryGetValue(error, out errorType))
                                    {
                                        switch (errorType)
                                        {
                                            case 0:
                                                ShowNotification(GarnetecLocalization.GetFormattedValue("ui.resource_transfer_error.home_world"));
                                                break;
                                            case 1:
                                                ShowNotification(GarnetecLocalization.GetFormattedValue("ui.resource_transfer_error.building_required"));
                                                break;
                                            case 2:
                                                ShowNotification(GarnetecLocalization.GetFormattedValue("ui.resource_transfer_error.holiday_shield"));
                                                break;
                                            case 3:
                                                ShowNotification(GarnetecLocalization.GetFormattedValue("ui.resource_transfer_error.denied"));
                                                break;

                                        }
                                    }
                                }
                            }));
                    }
                }, true);
        }
    }

    public void ShowAssignTitlesView(string name, long id)
    {
            // Show instead of Toggle, so a repeated call keeps the view open and fills it again.
            AssignTitlesView.Show();

            if (AssignTitlesView.IsActive)
            {
                AssignTitlesView.GetComponent<UIAssignTitlesView>().Initialize(name, id);
            }
    }

    public void ShowUserInteractionMenu(long id, string name = "", bool showBlockButton = true, long allianceId = -1, int worldId = 0)
    {
        GameApi api = GameApi.Instance;
        // World id 0 counts as the current world. The menu opens only for another player, and only
        // when an alliance id is given or the worlds match. For example, world 5 seen from world 3
        // with alliance -1 opens nothing.
        bool sameWorld = worldId == 0 || worldId == api.WorldId;

        if (GameApi.Instance.PlayerId != id && (allianceId != -1 || sameWorld))
        {
            UserInteractionMenu.Toggle();

            if (UserInteractionMenu.IsActive)
            {
                UserInteractionMenu.GetComponent<UIUserInteractionMenu>().ShowForUser(id, name, showBlockButton, allianceId, worldId);
            }
        }
    }

    public void ShowRecallTroopsModal(PlayerTroops troop)
    {
        TroopRecallModalView.Toggle();

        if (TroopRecallModalView.IsActive)
        {
            TroopRecallModalView.GetComponent<UIRecallTroopModal>().Initialize(troop);
        }
    }

    public void ShowAllianceMemberActions(AllianceMember member)
    {
        // The player's own entry in the member list opens no action menu.
        if (member.Id != GameApi.Instance.PlayerId)
        {
            AllianceMemberActionView.Toggle();

            if (AllianceMemberActionView.IsActive)
            {
                AllianceMemberActionView.GetComponent<UIAllianceMemberMenu>().ShowForMember(member);
            }
        }
    }

    public void ShowDefenseUnits()
    {
        DefensiveUnitsView.Toggle();
    }

    public void ShowModal(string title, string text, bool translate = false, Action<bool> delegateAction = null, NGUIText.Alignment alignment = NGUIText.Alignment.Center)
    {
        DisableLogging.Logger.Log("Show modal");
        // While a modal dialog is already open, a new call is dropped, not queued.
        if (!ModalDialogView.IsActive)
        {
            ModalDialogView.Show();
            // The alignment is applied before the IsActive check, so it is set even if Show did
            // not activate the view.
            ModalDialogView.GetComponent<UIModalDialog>().TextLabel.alignment = alignment;

            if (ModalDialogView.IsActive)
            {
                // With translate set, the title and text are localization keys and are resolved
                // here. Otherwise they are shown as given.
                if (!translate)
                {
                    ModalDialogView.GetComponent<UIModalDialog>().Initialize(title, text, delegateAction);
                }
                else
                {
                    ModalDialogView.GetComponent<UIModalDialog>().Initialize(GarnetecLocalization.GetFormattedValue(title), GarnetecLocalization.GetFormattedValue(text), delegateAction);
                }
            }
        }
    }

    public void ShowModalConfirmation(string title, string body, Action<bool> delegateAction, bool translate = false)
    {
            // Shows and fills the dialog even if it is already open, so the newest title, body and
            // callback replace the old ones.
            ModalConfirmation.Show();

            if (!translate)
            {
                ModalConfirmation.GetComponent<UIModalConfirmation>().Initialize(title, body, delegateAction);
            }
            else
            {
                ModalConfirmation.GetComponent<UIModalConfirmation>().Initialize(GarnetecLocalization.GetFormattedValue(title), GarnetecLocalization.GetFormattedValue(body), delegateAction);
            }
    }

    public void ShowPremiumStore()
    {
        if (ClientPlatform.PurchaseServiceConnected)
        {
            PremiumStore.Show();
        }
        else
        {
            // The key ends with the Application.platform value, so each platform has its own
            // "unavailable" text. The last connection error, if any, follows as a second
            // notification.
            ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.iap_unavailable." + Application.platform));
            if (ClientPlatform.PurchaseServiceConnectionLastError != null)
            {
                ShowNotification(ClientPlatform.PurchaseServiceConnectionLastError);
            }
        }
    }

    public void ShowBuyGold(bool modal)
    {
        // The store opens first and the modal is shown after it. If the purchase service is down,
        // only the notifications and the modal appear.
        ShowPremiumStore();

        if (modal)
        {
            ShowModal("ui.not_enough_gold_title", "ui.not_enough_gold_body", true);
        }
    }

    public void ShowPurchaseConfirmation(int cost, Action<bool> delegateAction)
    {
        ModalPurchaseConfirmation.Show();
        ModalPurchaseConfirmation.GetComponent<UIModalPurchaseConfirmation>().Initialize(cost, delegateAction);
    }

    [ContextMenu("ShowWorldTransferView")]
    public void ShowWorldTransferView()
    {
        WorldTransferView.Show();
    }

    public void PrecheckGoldQuantity(int count, Action<bool> delegateAction, bool forcePurchaseConfirmation = false)
    {
        // Too little gold opens the purchase path and never calls the callback. Otherwise the &&
        // binds tighter than ||: a confirmation appears when forced, or when the stored setting is
        // 1 (missing counts as 1) and the cost is at least 200. For example, a cost of 150 runs
        // the callback at once, while 250 asks first.
        if (GameApi.Instance.Credits < count)
        {
            ShowBuyGold(true);
        }
        else if (ClientPlatform.StorageGet("purchase_gold_confirmation", 1) == 1 && count >= 200 || forcePurchaseConfirmation)
        {
            ShowPurchaseConfirmation(count, delegateAction);
        }
        else
        {
            delegateAction(true);
        }
    }

    public bool PrecheckItemQuantity(string itemKey, int count, bool useAfterPurchase = false)
    {
        // Returns true only when the inventory holds at least count of the item. A missing key or
        // too few items opens the buy dialog and returns false.
        if (GameApi.Instance.Inventory.ContainsKey(itemKey))
        {
            DisableLogging.Logger.Log(GameApi.Instance.Inventory[itemKey] + " items of type " + itemKey + " available");
            if (GameApi.Instance.Inventory[itemKey] < count)
            {
                ShowModalBuyItem(itemKey, useAfterPurchase);
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            ShowModalBuyItem(itemKey, useAfterPurchase);
            return false;
        }
    }

    public void SendMessageTo(long userId, string userName, MessageHeader replyHeader = null)
    {
        SendMessageDialog.Toggle();

        if (SendMessageDialog.IsActive)
        {
            SendMessageDialog.GetComponent<UISendMessageDialog>().Initialize(userId, userName, replyHeader);
        }
    }

    public void SendAllianceMessage(bool toLeader)
    {
        SendMessageDialog.Toggle();

        if (SendMessageDialog.IsActive)
        {
            SendMessageDialog.GetComponent<UISendMessageDialog>().Initialize(toLeader);
        }
    }

    public void ShowModalBuyItem(string itemKey, bool useAfterPurchase = false)
    {
        // An already open buy dialog makes this do nothing. An unknown item key is only logged.
        if (!ModalBuyDialogView.IsActive)
        {
            var item = GameMetaData.FindItem(itemKey);
            if (item != null)
            {
                ModalBuyDialogView.Show();

                if (ModalBuyDialogView.IsActive)
                {
                    ModalBuyDialogView.GetComponent<UIModalBuyItem>().Initialize(item.Key, item.PremiumCost, useAfterPurchase, item);
                }
            }
            else
            {
                DisableLogging.Logger.LogWarning("Cannot find item: " + itemKey);
            }
        }
    }

    public void ShowPremiumProduct(PaymentProduct product)
    {
        if (!ModalPremiumProduct.IsActive)
        {
            if (product != null)
            {
                ModalPremiumProduct.Show();

                if (ModalPremiumProduct.IsActive)
                {
                    ModalPremiumProduct.GetComponent<UIProductModal>().Initialize(product);
                }
            }
            else
            {
                DisableLogging.Logger.LogWarning("Product is null!");
            }
        }
    }

    /// <summary>
    /// Counts the watched requests that are still running. The busy modal is visible while this is
    /// above zero.
    /// </summary>
    int WatchedRequests;

    public void StartBusy()
    {
        // The post-increment tests the old value, so only the change from 0 to 1 shows the modal.
        // A second request moves it from 1 to 2 and changes nothing.
        if (WatchedRequests++ == 0)
        {
            BusyModal.Show();
        }
    }

    public void EndBusy()
    {
        // Only the drop back to zero hides the modal. Each EndBusy must match one StartBusy, or
        // the count and the modal stay out of step.
        if (--WatchedRequests == 0)
        {
            BusyModal.Hide();
        }
    }

    public AbstractRequest WatchRequest(AbstractRequest request, Action<AbstractRequest> onFinished = null)
    {
        StartBusy();
        // The handler runs whether the request succeeds or fails, so the busy count always drops.
        // onFinished receives the request itself, and the request is returned so callers can keep
        // using it.
        request.watch().OnFinished += delegate (bool success)
        {
            EndBusy();
            if (onFinished != null)
            {
                onFinished(request);
            }
        };
        return request;
    }

    public void ShowNumpad(Action<long> delegateAction, long maxValue = -1)
    {
        Numpad.Show();

        if (Numpad.IsActive)
        {
            // A maximum of -1 is the default when the caller gives no limit.
            Numpad.GetComponent<UINumpad>().Initialize(delegateAction, maxValue);
        }
    }

    public bool IsHostileAction(MarchType marchType, TileType tileType, int x, int y)
    {
        switch (marchType)
        {
            // Attacks on non-player targets never count as hostile, so they never cost the player
            // a shield.
            case MarchType.AttackPVE:
                return false;
            case MarchType.Resource:
            case MarchType.CampPosition:
                var troop = WorldMapTroops.GetIdlingTroopOnCoord(x, y);
                if (troop != null)
                {
                    // An idling troop on the target is hostile when the player has no alliance or
                    // the troop's alliance differs. For example, camping on a tile held by another
                    // alliance's troop returns true.
                    if ((GameApi.Instance.Alliance == null || GameApi.Instance.Alliance.Id != troop.AllianceId))
                    {
                        return true;
                    }
                }

                // Gathering or camping on the endgame goal tile always counts as hostile, even
                // with no troop there.
                if (tileType == TileType.EndgameGoal)
                {
                    return true;
                }

                return false;
            default:
                // Every other march type counts as hostile.
                return true;
        }
    }

    public void ShowEquipmentUpgradeDialog(string key)
    {
        // The item or data is set on the component before its view is shown, as in the two methods
        // below.
        EquipmentUpgradeDialog.SetItem(key);
        EquipmentUpgradeDialog.GetComponent<UIView>().Show();
    }

    public void UseMultipleItems(string itemKey)
    {
        UseMultipleItemsView.Initialize(itemKey);
        UseMultipleItemsView.GetComponent<UIView>().Show();
    }

    public void ShowVehicleEquipmentView(long vehicleId)
    {
        VehicleEquipmentView.VehicleId = vehicleId;
        VehicleEquipmentView.GetComponent<UIView>().Show();
    }

    public void ConfirmIfBlackmailed(long allianceId, Action<bool> action)
    {
        // The blackmailed check runs before the friend check, so an alliance on both lists gets
        // only the blackmail warning. Alliances on neither list run the action at once with true.
        if (Array.IndexOf(GameApi.Instance.BlackmailedIds, allianceId) >= 0)
        {
            ShowModalConfirmation(
                "ui.blkml.confirm_attackBlackmailed_title",
                "ui.blkml.confirm_attackBlackmailed_body",
                action, true);
        }
        else if (Array.IndexOf(GameApi.Instance.FriendAllianceIds, allianceId) >= 0)
        {
            ShowModalConfirmation(
                "ui.blkml.confirm_attackFriend_title",
                "ui.blkml.confirm_attackFriend_body",
                action, true);
        }
        else
        {
            action(true);
        }
    }

    public void ShowPrepareMarchViewConfirmBlackmailed(long allianceId, MarchType type, int targetX, int targetY, TileType tile, bool okToLooseShield = false)
    {
        // Runs the blackmail or friend confirmation first. Only a confirmed answer moves on to the
        // shield checks in ShowPrepareMarchView.
        ConfirmIfBlackmailed(allianceId, (bool ok) => { if (ok) ShowPrepareMarchView(type, targetX, targetY, tile, okToLooseShield); });
    }

    public void ShowGuideForRecommendedAchievement()
    {
        ShowGuideForAchievement(GameApi.Instance.Achievements.Suggestion);
    }

    public void ShowGuideForAchievement(PlayerAchievement Achievement)
    {
        Debug.Log(string.Format("Showing Category: {0} Type: {1} Key: {2} Value: {3}", Achievement.Category, Achievement.Type, Achievement.Key, Achievement.Value));
        // The category and key pick the guide type. Type and Value are passed through unchanged.
        // Combinations not listed here show no guide.
        if (Achievement.Category == "buildings")
        {
            if (Achievement.Key == "count")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.BuildingCount, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "level")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.Building, Achievement.Type, Achievement.Value);
            }
        }
        else if (Achievement.Category == "other")
        {
            if (Achievement.Key == "joined")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.JoinAlliance, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "raid")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.AttackRaid, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "rate")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.ResourceRate, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "raidStory")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.AttackRaidStory, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "spy")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.Spy, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "raidPvp")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.AttackPvP, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "heroLevel")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.HeroLevel, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "collected")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.CollectPackages, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "craft" || Achievement.Key == "craftAny" || Achievement.Key == "craftLevel")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.Craft, Achievement.Type, Achievement.Value);
            }
            else if (Achievement.Key == "completed")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.Missions, Achievement.Type, Achievement.Value);
            }
        }
        else if (Achievement.Category == "research")
        {
            // Research achievements map to one guide whatever their key is.
            UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.Research, Achievement.Type, Achievement.Value);
        }
        else if (Achievement.Category == "units")
        {
            if (Achievement.Key == "hire")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.HireUnit, Achievement.Type, Achievement.Value);
            }
        }
        else if (Achievement.Category == "defense")
        {
            if (Achievement.Key == "hire")
            {
                UIViewManager.Instance.PlayerGuide.ShowGuide(GuideType.HireDefenseUnit, Achievement.Type, Achievement.Value);
            }
        }
    }

    public void ShowAlliancePicker(string title, UIAlliancePicker.CreateEntryHandler entryFactory, UIAlliancePicker.AlliancePickedHandler resultCallback)
    {
        var picker = AlliancePicker.GetComponent<UIAlliancePicker>();
        // An open picker first reports a null pick and closes. The title, entry factory and
        // callback are then replaced before it opens again.
        if (AlliancePicker.IsActive)
        {
            picker.AlliancePicked(null);
            AlliancePicker.Hide();
        }

        picker.Title = title;
        picker.CreateEntry = entryFactory;
        picker.OnAlliancePicked = resultCallback;

        AlliancePicker.Show();
    }
}
