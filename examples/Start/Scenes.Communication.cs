/*
 * Builds the chat, mail, report and reward interfaces under the UI root. Small local builders make
 * list-row prefabs, close buttons, chat tabs, user-menu buttons and report parts, and the rest of
 * the method wires them into views made by View. The blacklist is built before mail because the
 * mail tab's blacklist button targets its UIView. The five tab contents are then paired with tab
 * buttons by index. The messaging toggle is attached under "BottomMenu/MainMenu", so that path
 * must already exist under the root when this runs.
 */
using UnityEngine;

namespace Start
{
    // Communication: the chat manager and its preview ticker; the messaging bar opened from the
    // bottom menu ("MainMenuButtonMessaging"), with tabs for global and alliance chat, mail,
    // reports and announcements; the mail dialog, the user menu, blocked players, the report
    // detail and the rewards screen.
    public static partial class Scenes
    {
        static partial void BuildCommunication(GameObject uiRoot)
        {
            // An entry prefab of a list: a sprite-backed row; with a method, tapping the row calls it.
            GameObject Entry<T>(string name, string click = null, System.Type with = null) where T : MonoBehaviour
            {
                // The lambda builds a fresh row: a UISprite, the row component T, the optional
                // extra component, and with a method name, the row root itself as the button
                // (Button with a null name), so taps call T's method on that row.
                return EngineLoop.Prefab(() =>
                {
                    var go = new GameObject(name);
                    go.AddComponent<UISprite>();
                    var entry = go.AddComponent<T>();
                    if (with != null) go.AddComponent(with);
                    if (click != null) Button(go, null, new EventDelegate(entry, click));
                    return go;
                });
            }
            // Needs the view's UIView on the same object as the given component, which is how View
            // builds it; e.g. the blacklist ("BlacklistView") gets a "BlacklistViewClose" button
            // that calls Hide.
            void Close(Component view)
            {
                Button(view.gameObject, view.name + "Close", new EventDelegate(view.GetComponent<UIView>(), "Hide"));
            }

            Child(uiRoot, "ChatClientManager").AddComponent<ChatClientManager>();
            var preview = Child(uiRoot, "ChatPreview").AddComponent<UIPreviewChatMessageManager>();
            preview.Prefab = Entry<UIPreviewChatMessage>("ChatPreviewMessage");
            // Preview messages are taken from the queue at most every 3 seconds.
            preview.DequeueInterval = 3f;

            var blacklist = View(uiRoot, "BlacklistView").gameObject.AddComponent<UIBlacklist>();
            Close(blacklist);
            blacklist.EntryPrefab = EngineLoop.Prefab(() =>
            {
                var go = new GameObject("BlockedPlayer");
                var entry = go.AddComponent<UIBlacklistEntry>();
                entry.NameLabel = Label(go, "Name");
                // Each blocked-player row has its own unblock button calling OnRemoveButtonPressed
                // on that row's entry.
                Button(go, "UnblockButton", new EventDelegate(entry, "OnRemoveButtonPressed"));
                return go;
            });

            var messaging = View(uiRoot, "Messaging");
            var tabs = Child(messaging.gameObject, "Tabs").AddComponent<UITabManager>();
            // These three row prefabs are created once and handed to every chat tab, so global and
            // alliance chat share them.
            var chatEntry = Entry<UIChatEntry>("ChatEntry", "ClickEntry", typeof(UILabelWithIcons));
            var sharedLocation = Entry<UIShareMessageEntry>("SharedLocation", "ClickShareEntry", typeof(UILabelWithIcons));
            var sharedReport = Entry<UIShareReportMessageEntry>("SharedReport", "ClickShareEntry", typeof(UILabelWithIcons));
            // Each chat tab gets an input named after the tab (e.g. "GlobalChatInput"), and
            // submitting it calls SendChatMessage on that tab; the channel string picks which chat
            // the tab serves.
            UIChatTab ChatTab(GameObject parent, string name, string channel)
            {
                var tab = Child(parent, name).AddComponent<UIChatTab>();
                tab.ChannelName = channel;
                tab.ChatEntryPrefab = chatEntry;
                tab.ShareMessagePrefab = sharedLocation;
                tab.ShareReportMessagePrefab = sharedReport;
                tab.TextInput = Child(tab.gameObject, name + "Input").AddComponent<UIInput>();
                tab.TextInput.onSubmit.Add(new EventDelegate(tab, "SendChatMessage"));
                return tab;
            }
            var globalChat = ChatTab(tabs.gameObject, "GlobalChat", "global").gameObject;
            var allianceChat = Child(tabs.gameObject, "AllianceChat").AddComponent<UITabContentAllianceSwitch>();
            // The assignment inside the call sets NoAlliance and also passes that object as the
            // label's parent.
            Label(allianceChat.NoAlliance = Child(allianceChat.gameObject, "NoAlliance"), "Text", "ui.chat_no_alliance");
            allianceChat.InAlliance = Child(allianceChat.gameObject, "InAlliance");
            // The alliance chat tab sits inside InAlliance, so it shows only in that branch of the
            // switch; the switch object, not this tab, is the tab content.
            ChatTab(allianceChat.InAlliance, "AllianceChat", "alliance");
            allianceChat.InAlliance.AddComponent<UIOnlineStatusNotification>().Label = Label(allianceChat.InAlliance, "OnlineStatus");

            var mail = Child(tabs.gameObject, "Messages").AddComponent<UIMessageView>();
            mail.HeaderPrefab = Entry<UIMessageHeaderEntry>("MessageHeader", "RequestBodies");
            mail.BodyPrefab = Entry<UIMessageBodyEntry>("MessageBody");
            // Unlike Entry rows, this prefab uses a UIWidget rather than a sprite, and only its
            // reply child is clickable.
            mail.AllianceMessagePrefab = EngineLoop.Prefab(() =>
            {
                var go = new GameObject("AllianceMessage");
                go.AddComponent<UIWidget>();
                Button(go, "AllianceMessageReply", new EventDelegate(go.AddComponent<UIFullMessageEntry>(), "Reply"));
                return go;
            });
            mail.ReplyInput = Child(mail.gameObject, "ReplyInput").AddComponent<UIInput>();
            // Submitting the reply field calls ReplyToCurrentId, so the reply goes to the
            // conversation the mail view holds as current.
            mail.ReplyInput.onSubmit.Add(new EventDelegate(mail, "ReplyToCurrentId"));
            Button(mail.gameObject, "BlacklistButton", new EventDelegate(blacklist.GetComponent<UIView>(), "Toggle"));

            var reports = Child(tabs.gameObject, "Reports").AddComponent<UITabReportList>();
            reports.gameObject.AddComponent<UIScrollView>();
            reports.EntryPrefab = Entry<UIReportListEntry>("ReportEntry", "ShowReportDetail");
            var support = Child(tabs.gameObject, "Support").AddComponent<UITabSupportMessages>();
            support.EntryPrefab = Entry<UIAnnouncementHeaderEntry>("Announcement", "OnTap");

            // The array order sets each tab's index: 0 global, 1 alliance, 2 mail, 3 reports, 4
            // support.
            tabs.TabContentObject = new[] { globalChat, allianceChat.gameObject, mail.gameObject, reports.gameObject, support.gameObject };
            tabs.TabButtons = new UITabButton[tabs.TabContentObject.Length];
            for (int i = 0; i < tabs.TabButtons.Length; i++)
            {
                // All contents start hidden; a tab shows only once the manager selects it.
                tabs.TabContentObject[i].SetActive(false);
                // Buttons are children of the messaging view, not of "Tabs", and are named after
                // their content, e.g. index 2 gives "TabMessages".
                var tab = Child(messaging.gameObject, "Tab" + tabs.TabContentObject[i].name).AddComponent<UITabButton>();
                tab.gameObject.AddComponent<UISprite>();
                tab.Manager = tabs;
                tab.TabContentIndex = i;
                Button(tab.gameObject, null, new EventDelegate(tab, "SelectTabIndex"));
                tabs.TabButtons[i] = tab;
            }

            // Find returns null if "BottomMenu/MainMenu" is missing, and reading gameObject from
            // it then throws.
            var toggle = Child(uiRoot.transform.Find("BottomMenu/MainMenu").gameObject, "MainMenuButtonMessaging").AddComponent<UIMessagingToggleButton>();
            toggle.TweenGroupMessagingBar = messaging.GetComponent<UITweenGroup>();
            toggle.AllianceTab = allianceChat;
            // Both handlers are added in this order, so a tap flips the toggle's state and then
            // toggles the bar; the close button below pairs ToggleState with Hide the same way.
            Button(toggle.gameObject, null, new EventDelegate(toggle, "ToggleState"), new EventDelegate(messaging, "Toggle"));
            Button(messaging.gameObject, "MessagingClose", new EventDelegate(toggle, "ToggleState"), new EventDelegate(messaging, "Hide"));

            var send = View(uiRoot, "SendMessageDialog").gameObject.AddComponent<UISendMessageDialog>();
            Close(send);
            send.InputFieldSubject = Child(send.gameObject, "MessageSubject").AddComponent<UIInput>();
            send.InputFieldBody = Child(send.gameObject, "MessageText").AddComponent<UIInput>();
            Button(send.gameObject, "MessageSendButton", new EventDelegate(send, "DoSendMessage"));

            var user = View(uiRoot, "UserInteractionMenu").gameObject.AddComponent<UIUserInteractionMenu>();
            Close(user);
            user.ButtonTable = Child(user.gameObject, "ButtonTable").AddComponent<UITable>();
            // Every interaction button is a child of the button table, and tapping it calls the
            // named method on the menu.
            GameObject UserButton(string name, string method) => Button(user.ButtonTable.gameObject, name, new EventDelegate(user, method)).gameObject;
            user.BlockButton = UserButton("BlockButton", "BlockUser");
            user.SendMessageButton = UserButton("SendMessageButton", "SendPrivateMessage");
            user.AllianceButton = UserButton("AllianceButton", "ShowAllianceProfile");
            user.AllianceInviteButton = UserButton("AllianceInviteButton", "SendInvite");
            user.AllianceSendResourceButton = UserButton("AllianceSendResourceButton", "SendResources");
            user.AssignTitlesButton = UserButton("AssignTitlesButton", "AssignTitles");
            // The titles button gets a "Label" child with no localization term.
            Label(user.AssignTitlesButton, "Label");

            var report = View(uiRoot, "ReportDetailView").gameObject.AddComponent<UIReportDetail>();
            Close(report);
            report.Table = Child(report.gameObject, "Parts").AddComponent<UITable>();
            // Each report part is a UIWidget child of the "Parts" table carrying component T.
            T Part<T>(string name) where T : Component
            {
                var part = Child(report.Table.gameObject, name);
                part.AddComponent<UIWidget>();
                return part.AddComponent<T>();
            }
            report.ResourcesDetail = Part<UIReportPartResources>("ResourcesDetail");
            report.ScoutedDetail = Part<UIReportPartScout>("ScoutedDetail");
            report.WarPveDetail = Part<UIReportPartWarPve>("WarPveDetail");
            report.ScoutReportDetail = Part<UIReportPartScoutDetails>("ScoutReportDetail");
            report.WarTroopsDetail = Part<UIReportPartWarTroops>("WarTroopsDetail");
            report.TradeTargetDetail = Part<UIReportTradeDetail>("TradeTargetDetail");
            report.HeroCapturedDetail = Part<UIReportHeroCapturedDetail>("HeroCapturedDetail");
            report.ItemsReceivedDetail = Part<UIReportPartItems>("ItemsReceivedDetail");
            report.UnitsReceivedDetail = Part<UIReportPartUnits>("UnitsReceivedDetail");
            report.UnitsKilledDetail = Part<UIReportPartUnits>("UnitsKilledDetail");
            report.UnitsInjuredDetail = Part<UIReportPartUnits>("UnitsInjuredDetail");
            report.PackageReceivedDetail = Part<UIReportPartPackage>("PackageReceivedDetail");
            report.ReportPartHealth = Part<UIReportPartPveHealth>("ReportPartHealth");
            report.ReportErrorDetail = Part<UIReportPartError>("ReportErrorDetail");
            report.ReportBlackmailingDetail = Part<UIReportPartBlackmailing>("ReportBlackmailingDetail");
            report.ReportTitleDetail = Part<UIReportPartTitle>("ReportTitleDetail");
            report.ReportTitlesAvailableDetail = Part<UIReportPartTitlesAvailable>("ReportTitlesAvailableDetail");
            // The three unit parts share one type and differ only by Mode; the received part keeps
            // the default mode.
            report.UnitsKilledDetail.Mode = UIReportPartUnits.ModeType.KILLED;
            report.UnitsInjuredDetail.Mode = UIReportPartUnits.ModeType.INJURED;
            report.ShareButton = Button(report.gameObject, "ShareButton", new EventDelegate(report, "ShareReport"));
            var item = Entry<UIRewardItem>("ReportItem");
            var unit = Entry<UIRewardUnit>("ReportUnit");
            // Item rows serve the resources, items and package parts, and unit rows the received,
            // killed and injured parts.
            report.ResourcesDetail.RewardPrefab = report.ItemsReceivedDetail.RewardPrefab = report.PackageReceivedDetail.RewardPrefab = item;
            report.UnitsReceivedDetail.RewardPrefab = report.UnitsKilledDetail.RewardPrefab = report.UnitsInjuredDetail.RewardPrefab = unit;

            var rewards = View(uiRoot, "RewardsScreen").gameObject.AddComponent<UIRewardsReceived>();
            Close(rewards);
            // Reward rows have no tap handler; each row also carries UIAnimatedRewardWidget.
            rewards.RewardPrefab = Entry<UIRewardWidget>("Reward", null, typeof(UIAnimatedRewardWidget));
            // One reward goes to the single container with its icon and label, and several go to
            // the table in the multiple container.
            rewards.SingleContainer = Child(rewards.gameObject, "SingleContainer");
            rewards.SingleRewardIcon = Child(rewards.SingleContainer, "SingleRewardIcon").AddComponent<UISprite>();
            rewards.SingleRewardLabel = Label(rewards.SingleContainer, "SingleRewardLabel");
            rewards.MultipleContainer = Child(rewards.gameObject, "MultipleContainer");
            rewards.RewardTable = Child(rewards.MultipleContainer, "RewardTable").AddComponent<UITable>();
            var animation = rewards.gameObject.AddComponent<UIRewardsReceivedAnimation>();
            // The animation works on the reward table's children, with a 0.3-second interval.
            animation.ParentTransform = rewards.RewardTable.transform;
            animation.Interval = 0.3f;
        }
    }
}
