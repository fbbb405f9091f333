using System;
using UnityEngine;

namespace Start
{
    // The alliance screens as their prefabs hold them: the views UIViewManager names (objects
    // named after its fields), their own pop-ups, the alliance button of the bottom menu and the
    // help button of the HUD.
    public static partial class Scenes
    {
        static partial void BuildAlliance(GameObject uiRoot)
        {
            var menu = uiRoot.transform.Find("BottomMenu/MainMenu");
            var hud = menu != null ? menu.gameObject : uiRoot;
            AllianceUi.Button(hud, "AllianceButton", "Alliance", () => UIViewManager.Instance.ShowAllianceView());
            var help = AllianceUi.Add<UISprite>(hud, "AllianceHelpButton").gameObject;
            help.AddComponent<BoxCollider>();
            var helpButton = help.AddComponent<UIAllianceHelpButton>();
            helpButton.Tween = help.AddComponent<UITweenGroup>();
            helpButton.TweenPoints = AllianceUi.Add<UITweenGroup>(help, "HelpPoints");
            helpButton.PointsLabel = AllianceUi.Label(helpButton.TweenPoints.gameObject, "PointsLabel");
            help.AddComponent<UIButton>().onClick.Add(new EventDelegate(helpButton, "ClickHelp"));

            var join = AllianceUi.View(uiRoot, "AllianceJoinView", true);
            var own = AllianceUi.View(uiRoot, "AllianceView", true);
            var detail = AllianceUi.View(uiRoot, "AllianceDetailView");
            var members = AllianceUi.View(uiRoot, "AllianceMemberlistView");
            var invitations = AllianceUi.View(uiRoot, "AllianceInvitationsView");
            var store = AllianceUi.View(uiRoot, "AllianceStoreView");
            var preselect = AllianceUi.View(uiRoot, "AllianceStorePreselectView");
            var gifts = AllianceUi.View(uiRoot, "AllianceGiftsView");
            var actions = AllianceUi.View(uiRoot, "AllianceMenuView");
            var createBlackmail = AllianceUi.View(uiRoot, "CreateBlackmailView");
            var logs = AllianceUi.View(uiRoot, "BlackmailingLogsView");
            var withdraw = AllianceUi.View(uiRoot, "WithdrawFundsView");

            var searchEntry = AllianceUi.Prefab<UIAllianceSearchEntry>("AllianceSearchEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "NameLabel", "MembersLabel", "PowerLabel", "JoinMode");
                e.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(e, "OnEntryClicked"));
            });
            var tabs = AllianceUi.Add<UITabManager>(join, "JoinTabs");
            var search = AllianceUi.Add<UIAllianceSearch>(tabs.gameObject, "SearchTab");
            search.QueryInput = AllianceUi.Input(search.gameObject, "AllianceQuery", search, "SubmitQuery");
            var recommended = AllianceUi.Add<UIAllianceRecommended>(tabs.gameObject, "RecommendedTab");
            search.EntryPrefab = recommended.EntryPrefab = searchEntry.gameObject;
            foreach (var list in new MonoBehaviour[] { search, recommended })
            {
                AllianceUi.Add<UITable>(list.gameObject, "ResultTable");
                AllianceUi.Label(list.gameObject, "NoResultsObject", "No alliance found.").gameObject.SetActive(false);
                AllianceUi.Label(list.gameObject, "LoadingObject", "Loading...").gameObject.SetActive(false);
            }
            var create = AllianceUi.Add<UICreateAlliance>(tabs.gameObject, "CreateTab");
            var createObject = AllianceUi.Child(create.gameObject, "CreateObject");
            AllianceUi.Input(createObject, "Tag");
            AllianceUi.Input(createObject, "NameField");
            AllianceUi.Input(createObject, "Description");
            AllianceUi.Input(createObject, "Motd");
            AllianceUi.JoinModeSwitch(createObject, "ButtonMode");
            AllianceUi.Button(createObject, "ButtonCreate", "Create", create, "CreateAlliance");
            AllianceUi.Label(create.gameObject, "ErrorObject", "You are already in an alliance.");
            AllianceUi.Tabs(join, tabs, "SearchTabButton", "RecommendedTabButton", "CreateTabButton");
            AllianceUi.Button(join, "JoinInvitationsButton", "Invitations", invitations.GetComponent<UIView>(), "Toggle");
            AllianceUi.Button(join, "JoinCloseButton", "Close", join.GetComponent<UIView>(), "Hide");

            var memberlist = AllianceUi.Memberlist(members, "Memberlist", false);
            AllianceUi.Button(members, "MemberlistCloseButton", "Close", members.GetComponent<UIView>(), "Hide");

            var createBlackmailing = createBlackmail.AddComponent<UICreateBlackmailingView>();
            AllianceUi.Label(createBlackmail, "DescriptionLabel");
            createBlackmailing.TaxInput = AllianceUi.Input(createBlackmail, "TaxInput", createBlackmailing, "OnTaxInput");
            createBlackmailing.MessageInput = AllianceUi.Input(createBlackmail, "MessageInput");
            AllianceUi.Button(createBlackmail, "SubmitBlackmailButton", "Demand", createBlackmailing, "Submit");
            AllianceUi.Button(createBlackmail, "CreateBlackmailCloseButton", "Close", createBlackmail.GetComponent<UIView>(), "Hide");

            foreach (var view in new[] { detail, own })
            {
                var details = view.AddComponent<UIAllianceDetail>();
                AllianceUi.Labels(view, "NameLabel", "TagLabel", "LeaderLabel", "MembersLabel", "InviteTypeLabel", "PowerLabel", "MotdLabel", "EndgameLevelLabel");
                AllianceUi.Label(view, "DescriptionLabel").gameObject.AddComponent<FFEmojiLabelAddon>();
                var marquee = AllianceUi.Add<UIPanel>(view, "Marquee").gameObject.AddComponent<FFMarqueePanel>();
                AllianceUi.Label(marquee.gameObject, "Label");
                var bonus = AllianceUi.Add<UIAllianceLoginBonus>(view, "LoginBonusWidget");
                AllianceUi.Labels(bonus.gameObject, "LabelTimeLeft", "LabelProgress");
                var detailTabs = AllianceUi.Add<UITabManager>(view, "TabManager");
                var info = AllianceUi.Child(detailTabs.gameObject, "InfoTab");
                if (view == detail)
                {
                    details.MemberlistView = members.GetComponent<UIView>();
                    details.Memberlist = memberlist;
                    details.CreateBlackmailView = details.UIBlackmailedListView = createBlackmail.GetComponent<UIView>();
                    details.MembersButton = AllianceUi.Button(info, "MembersButton", "Members", details, "ShowMemberlist");
                    details.JoinButton = AllianceUi.Button(info, "JoinButton", "Join", details, "RequestJoin");
                    details.CreateBlackmailButton = AllianceUi.Button(info, "CreateBlackmailButton", "Demand tribute", details, "ShowCreateBlackmailView");
                    var diplomacy = AllianceUi.Child(detailTabs.gameObject, "DiplomacyTab");
                    var tab = diplomacy.AddComponent<UIOnTabShowContent>();
                    tab.Id = "diplomacy";
                    tab.Receiver = detail;
                    details.DiplomacyDropdown = AllianceUi.Add<UIDiplomacyDropdown>(diplomacy, "DiplomacyDropdown");
                    details.DiplomacyDropdown.Dropdown = AllianceUi.Add<UIPopupList>(diplomacy, "DiplomacyStatus");
                    details.DiplomacyDropdown.Dropdown.gameObject.AddComponent<BoxCollider>();
                    details.DiplomacyDropdown.Dropdown.onChange.Add(new EventDelegate(details.DiplomacyDropdown, "OnValueChanged"));
                    AllianceUi.Add<UISprite>(AllianceUi.Add<UIDiplomacyIcon>(diplomacy, "DiplomacyIcon").gameObject, "Sprite");
                    var blackmailed = AllianceUi.Add<UIAllianceBlackmailedList>(diplomacy, "BlackmailedList");
                    blackmailed.Prefab = AllianceUi.Prefab<UILabel>("BlackmailedEntry", l => { }).gameObject;
                    AllianceUi.Label(blackmailed.gameObject, "TitleLabel");
                    AllianceUi.Add<UITable>(blackmailed.gameObject, "Table");
                    AllianceUi.Tabs(view, detailTabs, "DetailInfoTabButton", "DetailDiplomacyTabButton");
                    AllianceUi.Button(view, "DetailCloseButton", "Close", view.GetComponent<UIView>(), "Hide");
                    continue;
                }
                var overview = view.AddComponent<UIAllianceOverview>();
                overview.StoreView = store.GetComponent<UIView>();
                overview.PreselectStoreView = preselect.GetComponent<UIView>();
                overview.JoinAllianceView = join.GetComponent<UIView>();
                details.Memberlist = AllianceUi.Memberlist(info, "Memberlist", true);
                var diplomacyTab = AllianceUi.Add<UIDiplomacy>(detailTabs.gameObject, "DiplomacyTab");
                diplomacyTab.SearchResultPrefab = AllianceUi.Prefab<UIAllianceSearchDiplomacyEntry>("AllianceDiplomacyEntry", e =>
                {
                    AllianceUi.Labels(e.gameObject, "TagLabel", "NameLabel");
                    e.Icon = AllianceUi.Label(e.gameObject, "Icon").gameObject.AddComponent<FFEmoji>();
                    e.Button = e.gameObject.AddComponent<UIButton>();
                }).gameObject;
                var relationEntry = AllianceUi.Prefab<UIDiplomacyListEntry>("DiplomacyEntry", e =>
                {
                    AllianceUi.Labels(e.gameObject, "TagLabel", "NameLabel");
                    e.RemoveButton = AllianceUi.Button(e.gameObject, "RemoveButton", "Remove", e, "DeleteEntry").gameObject;
                });
                diplomacyTab.Lists = new[] { AllianceUi.DiplomacyList(diplomacyTab, "Friend", relationEntry.gameObject), AllianceUi.DiplomacyList(diplomacyTab, "Foe", relationEntry.gameObject) };
                AllianceUi.Tribute(detailTabs.gameObject, logs, withdraw);
                AllianceUi.Tabs(view, detailTabs, "MembersTabButton", "DiplomacyTabButton", "TributeTabButton");
                var actionMenu = actions.AddComponent<UIAllianceInteractionMenu>();
                var menuButton = AllianceUi.Button(view, "AllianceMenuButton", "Menu", actions.GetComponent<UIView>(), "Toggle");
                menuButton.onClick.Add(new EventDelegate(actionMenu, "UpdateButtons"));
                AllianceUi.Button(view, "AllianceStoreButton", "Store", overview, "ShowStore");
                AllianceUi.Button(view, "AllianceGiftsButton", "Gifts", gifts.GetComponent<UIView>(), "Toggle");
                AllianceUi.Button(view, "AllianceInvitationsButton", "Requests", invitations.GetComponent<UIView>(), "Toggle");
                AllianceUi.Button(view, "AllianceSearchButton", "Other alliances", overview, "ShowJoinView");
                AllianceUi.Button(view, "AllianceCloseButton", "Close", view.GetComponent<UIView>(), "Hide");
            }

            var actionsMenu = actions.GetComponent<UIAllianceInteractionMenu>();
            AllianceUi.Button(actions, "ShowProfile", "Profile", actionsMenu, "ButtonProfile");
            AllianceUi.Button(actions, "EditProfile", "Edit profile", actionsMenu, "ButtonEditProfile");
            AllianceUi.Button(actions, "MailAll", "Write to all", actionsMenu, "WriteAll");
            AllianceUi.Button(actions, "MailLeader", "Write to leaders", actionsMenu, "WriteLeader");
            AllianceUi.Button(actions, "LeaveAlliance", "Leave", actionsMenu, "ButtonLeave");

            var edit = AllianceUi.View(uiRoot, "AllianceEditProfile");
            var editor = edit.AddComponent<UIAllianceEdit>();
            AllianceUi.Input(edit, "AllianceTag");
            AllianceUi.Input(edit, "AllianceDescription");
            AllianceUi.Input(edit, "AllianceMotd");
            AllianceUi.JoinModeSwitch(edit, "JoinModeSwitch");
            AllianceUi.Button(edit, "SaveProfileButton", "Save", editor, "RequestSave");
            AllianceUi.Button(edit, "EditCloseButton", "Close", edit.GetComponent<UIView>(), "Hide");

            var memberActions = AllianceUi.View(uiRoot, "AllianceMemberActionView");
            var memberMenu = memberActions.AddComponent<UIAllianceMemberMenu>();
            AllianceUi.Label(memberActions, "LabelTitle");
            AllianceUi.Button(memberActions, "ButtonPromote", "Promote", memberMenu, "Promote");
            AllianceUi.Button(memberActions, "ButtonDemote", "Demote", memberMenu, "Demote");
            AllianceUi.Button(memberActions, "ButtonKick", "Kick", memberMenu, "Kick");
            AllianceUi.Button(memberActions, "ButtonMessage", "Write", memberMenu, "SendPrivateMessage");
            AllianceUi.Button(memberActions, "ButtonSendResources", "Send resources", memberMenu, "SendResources");
            AllianceUi.Button(memberActions, "MemberActionCloseButton", "Close", memberActions.GetComponent<UIView>(), "Hide");

            var pickerView = AllianceUi.View(uiRoot, "AlliancePicker");
            var picker = pickerView.AddComponent<UIAlliancePicker>();
            picker.titleLabel = AllianceUi.Label(pickerView, "PickerTitle");
            picker.statusLabel = AllianceUi.Label(pickerView, "PickerStatus");
            picker.table = AllianceUi.Add<UITable>(pickerView, "PickerTable");
            picker.input = AllianceUi.Input(pickerView, "AlliancePickerInput");
            picker.input.onSubmit.Add(new EventDelegate(picker, "OnSearch") { parameters = new[] { new EventDelegate.Parameter { obj = picker.input, field = "value" } } });
            AllianceUi.Button(pickerView, "PickerCloseButton", "Close", pickerView.GetComponent<UIView>(), "Hide");

            var inbox = invitations.AddComponent<UIInvitationList>();
            inbox.EntryPrefab = AllianceUi.Prefab<UIInvitationEntry>("InvitationEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "Subject", "DateLabel");
                AllianceUi.Label(e.gameObject, "Body").gameObject.AddComponent<FFEmojiLabelAddon>();
                AllianceUi.Button(e.gameObject, "AcceptButton", "Accept", e, "Accept");
                AllianceUi.Button(e.gameObject, "DeclineButton", "Decline", e, "Decline");
            }).gameObject;
            AllianceUi.Button(invitations, "InvitationsCloseButton", "Close", invitations.GetComponent<UIView>(), "Hide");

            var shop = store.AddComponent<UIAllianceStore>();
            shop.ItemPrefab = AllianceUi.Prefab<UIAllianceStoreEntry>("AllianceStoreEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "NameLabel", "DescriptionLabel", "Count", "OwnCount", "CostSelfLabel", "CostAllianceLabel");
                AllianceUi.Button(e.gameObject, "BuySelfButton", "Buy", e, "BuySelf");
                AllianceUi.Button(e.gameObject, "BuyAllianceButton", "Restock", e, "BuyAlliance");
                AllianceUi.Label(AllianceUi.Button(e.gameObject, "UseItemButton", null, e, "UseItem").gameObject, "UseItemButtonLabel");
            }).gameObject;
            AllianceUi.Labels(store, "CoinsLabel", "LoyaltyLabel");
            AllianceUi.Button(store, "TabButton1", "Store", shop, "SetStoreMode").gameObject.AddComponent<UIChangeAllianceStoreMode>();
            AllianceUi.Button(store, "TabButton2", "Restock", shop, "SetRestockMode").gameObject.AddComponent<UIChangeAllianceStoreMode>();
            AllianceUi.Button(store, "StoreCloseButton", "Close", store.GetComponent<UIView>(), "Hide");
            var choice = preselect.AddComponent<UIAllianceStorePreselect>();
            choice.StoreView = store.GetComponent<UIView>();
            AllianceUi.Button(preselect, "SelectStoreButton", "Store", choice, "SelectStore");
            AllianceUi.Button(preselect, "SelectRestockButton", "Restock", choice, "SelectRestock");

            var giftList = gifts.AddComponent<UIAllianceGifts>();
            giftList.EntryPrefab = AllianceUi.Prefab<UIGiftEntry>("GiftEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "TitleLabel", "InfoLabel", "TimeLabel");
                AllianceUi.Button(e.gameObject, "ClaimButton", "Claim", e, "Claim");
            }).gameObject;
            AllianceUi.Labels(gifts, "LevelLabel", "PointsLabel");
            giftList.ClaimAllButton = AllianceUi.Button(gifts, "ClaimAllButton", "Claim all", giftList, "ClaimAllGifts");
            giftList.ClearAllButton = AllianceUi.Button(gifts, "ClearAllButton", "Clear expired", giftList, "ClearExpiredGifts");
            AllianceUi.Button(gifts, "GiftsCloseButton", "Close", gifts.GetComponent<UIView>(), "Hide");
        }

        static class AllianceUi
        {
            internal static GameObject Child(GameObject parent, string name)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent.transform);
                return go;
            }

            internal static T Add<T>(GameObject parent, string name) where T : Component
            {
                return Child(parent, name).AddComponent<T>();
            }

            internal static UILabel Label(GameObject parent, string name, string text = null)
            {
                var label = Add<UILabel>(parent, name);
                label.text = text;
                return label;
            }

            internal static void Labels(GameObject parent, params string[] names)
            {
                foreach (var name in names) Label(parent, name);
            }

            internal static GameObject View(GameObject parent, string name, bool main = false)
            {
                var go = Child(parent, name);
                go.AddComponent<UITweenGroup>();
                go.AddComponent<UIView>().MainView = main;
                go.SetActive(false);
                return go;
            }

            internal static UIButton Button(GameObject parent, string name, string caption, MonoBehaviour target, string method)
            {
                var button = Add<UIButton>(parent, name);
                if (caption != null) button.gameObject.AddComponent<UILabel>().text = caption;
                button.onClick.Add(new EventDelegate(target, method));
                return button;
            }

            internal static UIButton Button(GameObject parent, string name, string caption, EventDelegate.Callback call)
            {
                var button = Add<UIButton>(parent, name);
                button.gameObject.AddComponent<UILabel>().text = caption;
                button.onClick.Add(new EventDelegate(call));
                return button;
            }

            internal static UIInput Input(GameObject parent, string name, MonoBehaviour target = null, string method = null)
            {
                var input = Add<UIInput>(parent, name);
                if (target != null) input.onSubmit.Add(new EventDelegate(target, method));
                return input;
            }

            internal static T Prefab<T>(string name, Action<T> build) where T : Component
            {
                return EngineLoop.Prefab(() =>
                {
                    var component = new GameObject(name).AddComponent<T>();
                    build(component);
                    return component.gameObject;
                }).GetComponent<T>();
            }

            internal static void JoinModeSwitch(GameObject parent, string name)
            {
                var mode = Add<UIJoinModeSwitch>(parent, name);
                mode.OwnLabel = Label(mode.gameObject, "JoinModeLabel");
                mode.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(mode, "SwitchNext"));
            }

            // Tab contents are the manager's children; the buttons sit beside it.
            internal static void Tabs(GameObject view, UITabManager manager, params string[] buttons)
            {
                manager.TabContentObject = new GameObject[buttons.Length];
                for (int i = 0; i < buttons.Length; i++)
                {
                    manager.TabContentObject[i] = manager.transform.GetChild(i).gameObject;
                    var tab = Add<UITabButton>(view, buttons[i]);
                    tab.Manager = manager;
                    tab.TabContentIndex = i;
                    tab.gameObject.AddComponent<UILabel>().text = buttons[i].Replace("TabButton", "");
                    tab.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(tab, "SelectTabIndex"));
                }
            }

            internal static UIAllianceMemberlist Memberlist(GameObject parent, string name, bool own)
            {
                var list = Add<UIAllianceMemberlist>(parent, name);
                list.Internal = own;
                list.MemberTable = Add<UITable>(list.gameObject, "MemberTable");
                list.MemberEntryPrefab = Prefab<UIMemberlistEntry>("MemberEntry", e =>
                {
                    Labels(e.gameObject, "NameLabel", "PowerLabel");
                    e.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(e, "ShowMenu"));
                }).gameObject;
                list.SubHeaderPrefab = Prefab<UIMemberlistSubHeader>("RoleHeader", e => Label(e.gameObject, "Label")).gameObject;
                return list;
            }

            internal static UIDiplomacyList DiplomacyList(UIDiplomacy diplomacy, string kind, GameObject entry)
            {
                var list = Add<UIDiplomacyList>(diplomacy.gameObject, kind + "List");
                list.Friend = kind == "Friend";
                list.EntryPrefab = entry;
                list.Grid = Add<UIGrid>(list.gameObject, "Grid");
                list.StatusLabel = Label(list.gameObject, "StatusLabel");
                Add<UISprite>(Add<UIDiplomacyIcon>(list.gameObject, "Icon").gameObject, "Sprite");
                list.AddButton = Button(list.gameObject, "Add" + kind + "Button", "Add", diplomacy, "Pick" + kind).gameObject;
                return list;
            }

            internal static UIResourcesContainerWidget ResourceRow(GameObject parent, string name)
            {
                var row = Add<UIResourcesContainerWidget>(parent, name);
                row.Labels = new UILabel[5];
                for (int i = 0; i < 5; i++) row.Labels[i] = Label(row.gameObject, name + "Type" + (i + 1));
                return row;
            }

            // The tribute tab with its logs and withdrawal pop-ups.
            internal static void Tribute(GameObject tabs, GameObject logsView, GameObject withdrawView)
            {
                var logs = logsView.AddComponent<UIBlackmailingLogs>();
                logs.Title = Label(logsView, "LogsTitle");
                logs.Table = Add<UITable>(logsView, "LogsTable");
                logs.HeaderPrefab = Prefab<UILabel>("LogHeader", l => { }).gameObject;
                logs.DealPrefab = Prefab<UIBlackmailingDealEntry>("DealEntry", e => Label(e.gameObject, "Label")).gameObject;
                logs.LogPrefab = Prefab<UIResourcesContainerWidget>("LogEntry", e =>
                {
                    e.Labels = new UILabel[5];
                    for (int i = 0; i < 5; i++) e.Labels[i] = Label(e.gameObject, "Type" + (i + 1));
                    Labels(e.gameObject, "Title", "Extra");
                }).gameObject;
                logs.MorePrefab = Prefab<UIButton>("LogMoreButton", b => b.onClick.Add(new EventDelegate(logs, "LoadMore"))).gameObject;
                Button(logsView, "LogsCloseButton", "Close", logsView.GetComponent<UIView>(), "Hide");

                var funds = withdrawView.AddComponent<UIAllianceWithdrawFunds>();
                funds.SliderGroup = Add<FFSliderGroupConstraint>(withdrawView, "SliderGroup");
                funds.Sliders = new UILabeledSlider[5];
                for (int i = 0; i < 5; i++)
                {
                    funds.Sliders[i] = Add<UILabeledSlider>(funds.SliderGroup.gameObject, "WithdrawType" + (i + 1));
                    funds.Sliders[i].Slider = Add<UISlider>(funds.Sliders[i].gameObject, "Slider");
                    funds.Sliders[i].SliderLabel = Label(funds.Sliders[i].gameObject, "WithdrawType" + (i + 1) + "Amount");
                }
                funds.LimitLabel = Label(withdrawView, "LimitLabel");
                funds.ResetLabel = Label(withdrawView, "ResetLabel");
                funds.SubmitButton = Button(withdrawView, "WithdrawSubmitButton", "Withdraw", funds, "Submit");
                Button(withdrawView, "WithdrawCloseButton", "Close", withdrawView.GetComponent<UIView>(), "Hide");

                var widget = Add<UIBlackmailingWidget>(tabs, "TributeTab");
                widget.Days = 7;
                widget.RssLimit = 1000000;
                widget.DetailsView = logs;
                widget.FundsView = funds;
                Labels(widget.gameObject, "IncomingLabel", "OutgoingLabel", "TaxLabel", "CapacityLabel");
                widget.IncomingResources = ResourceRow(widget.gameObject, "Incoming");
                widget.OutgoingResources = ResourceRow(widget.gameObject, "Outgoing");
                widget.Funds = ResourceRow(widget.gameObject, "Funds");
                Button(widget.gameObject, "IncomingDetailsButton", "Incoming", widget, "ShowIncomingDetails");
                Button(widget.gameObject, "OutgoingDetailsButton", "Outgoing", widget, "ShowOutgoingDetails");
                Button(widget.gameObject, "WithdrawLogButton", "Withdrawals", widget, "ShowWithdrawDetails");
                widget.IfLeaderOrCoLeader = new[] { Button(widget.gameObject, "WithdrawButton", "Withdraw", widget, "ShowWithdraw").gameObject };
            }
        }
    }
}
