/*
 * Wires the alliance screens under uiRoot: BuildAlliance adds controller components to named views
 * and their children, attaches labels, inputs and buttons, and routes most clicks to a method
 * named by string through AllianceUi.On. Most views are fetched first because later steps link
 * them to one another. A loop over AllianceDetailView and AllianceView builds the parts they share
 * and then forks: the first gets join, blackmail and diplomacy-dropdown wiring, the second its
 * overview, diplomacy lists and tribute tab. AllianceUi holds the repeated builders: entry
 * prefabs, tab wiring, member lists, diplomacy lists and the tribute pop-ups.
 */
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
            // Transform.Find takes a path below uiRoot and returns null when nothing matches, so
            // reading .gameObject would then throw; BottomMenu/MainMenu must exist before this
            // runs.
            var menu = uiRoot.transform.Find("BottomMenu/MainMenu").gameObject;
            // The lambda reads UIViewManager.Instance only when the button is clicked, so the
            // manager does not have to exist yet while the scene is being built.
            Button(menu, "AllianceButton", new EventDelegate(() => UIViewManager.Instance.ShowAllianceView()));
            // The help button gets a sprite and a tween group of its own, plus a second tween
            // group on its HelpPoints child, which holds PointsLabel; its own click goes to
            // ClickHelp.
            var help = Child(menu, "AllianceHelpButton").AddComponent<UIAllianceHelpButton>();
            help.gameObject.AddComponent<UISprite>();
            help.Tween = help.gameObject.AddComponent<UITweenGroup>();
            help.TweenPoints = Child(help.gameObject, "HelpPoints").AddComponent<UITweenGroup>();
            help.PointsLabel = Label(help.TweenPoints.gameObject, "PointsLabel");
            Button(help.gameObject, null, AllianceUi.On(help, "ClickHelp"));

            var join = View(uiRoot, "AllianceJoinView");
            var own = View(uiRoot, "AllianceView");
            // Both entry screens, the join view and the own-alliance view, are flagged MainView;
            // no other alliance view sets the flag here.
            join.MainView = own.MainView = true;
            var detail = View(uiRoot, "AllianceDetailView");
            var members = View(uiRoot, "AllianceMemberlistView");
            var invitations = View(uiRoot, "AllianceInvitationsView");
            var store = View(uiRoot, "AllianceStoreView");
            var gifts = View(uiRoot, "AllianceGiftsView");
            // The preselect, action-menu and blackmail views get their controllers at once because
            // the detail loop below already needs them: preselect.GetComponent<UIView>(), actions
            // for UpdateButtons, and createBlackmail for the detail view's references.
            var preselect = View(uiRoot, "AllianceStorePreselectView").gameObject.AddComponent<UIAllianceStorePreselect>();
            var actions = View(uiRoot, "AllianceMenuView").gameObject.AddComponent<UIAllianceInteractionMenu>();
            var createBlackmail = View(uiRoot, "CreateBlackmailView").gameObject.AddComponent<UICreateBlackmailingView>();

            // One entry prefab serves both the search and the recommended lists; a click on an
            // entry calls OnEntryClicked on that entry.
            var searchEntry = AllianceUi.Prefab<UIAllianceSearchEntry>("AllianceSearchEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "NameLabel", "MembersLabel", "PowerLabel", "JoinMode");
                Button(e.gameObject, null, AllianceUi.On(e, "OnEntryClicked"));
            });
            // SearchTab, RecommendedTab and CreateTab are the contents of this tab manager;
            // AllianceUi.Tabs maps button i to the manager's child i, so the button order given
            // there must follow the order these children have in the hierarchy.
            var tabs = Child(join.gameObject, "JoinTabs").AddComponent<UITabManager>();
            var search = Child(tabs.gameObject, "SearchTab").AddComponent<UIAllianceSearch>();
            // Submitting the query field calls SubmitQuery on the search tab.
            search.QueryInput = AllianceUi.Input(search.gameObject, "AllianceQuery", AllianceUi.On(search, "SubmitQuery"));
            var recommended = Child(tabs.gameObject, "RecommendedTab").AddComponent<UIAllianceRecommended>();
            search.EntryPrefab = recommended.EntryPrefab = searchEntry.gameObject;
            // Both result lists get the same parts: a result table and two status labels, keyed
            // ui.no_entries and ui.loading, that start inactive.
            foreach (var list in new MonoBehaviour[] { search, recommended })
            {
                Child(list.gameObject, "ResultTable").AddComponent<UITable>();
                Label(list.gameObject, "NoResultsObject", "ui.no_entries").gameObject.SetActive(false);
                Label(list.gameObject, "LoadingObject", "ui.loading").gameObject.SetActive(false);
            }
            var create = Child(tabs.gameObject, "CreateTab").AddComponent<UICreateAlliance>();
            var createObject = Child(create.gameObject, "CreateObject");
            // The four profile fields get inputs without a submit handler, so pressing return in
            // them triggers nothing wired here; only ButtonCreate calls CreateAlliance.
            foreach (var field in new[] { "Tag", "NameField", "Description", "Motd" }) AllianceUi.Input(createObject, field);
            AllianceUi.JoinModeSwitch(createObject, "ButtonMode");
            Button(createObject, "ButtonCreate", AllianceUi.On(create, "CreateAlliance"));
            // Unlike the status labels of the lists, this error label is not deactivated here.
            Label(create.gameObject, "ErrorObject", "ui.alliance_already_member");
            // Three buttons, so CreateTabButton, for example, gets TabContentIndex 2 and shows the
            // third child of JoinTabs.
            AllianceUi.Tabs(join.gameObject, tabs, "SearchTabButton", "RecommendedTabButton", "CreateTabButton");
            // This button and AllianceInvitationsButton on the own-alliance view both toggle the
            // same invitations view.
            Button(join.gameObject, "JoinInvitationsButton", AllianceUi.On(invitations, "Toggle"));

            // The member list view gets a list with own set to false; the same list object is
            // handed to AllianceDetailView below, while AllianceView builds a separate internal
            // list of its own.
            var memberlist = AllianceUi.Memberlist(members.gameObject, false);
            Label(createBlackmail.gameObject, "DescriptionLabel");
            // Submitting the tax field calls OnTaxInput; the message field gets no submit handler.
            createBlackmail.TaxInput = AllianceUi.Input(createBlackmail.gameObject, "TaxInput", AllianceUi.On(createBlackmail, "OnTaxInput"));
            createBlackmail.MessageInput = AllianceUi.Input(createBlackmail.gameObject, "MessageInput");
            Button(createBlackmail.gameObject, "SubmitBlackmailButton", AllianceUi.On(createBlackmail, "Submit"));

            // The code from here to the if runs for both detail screens; the if block finishes
            // AllianceDetailView and ends with continue, so everything after it runs only for
            // AllianceView.
            foreach (var view in new[] { detail.gameObject, own.gameObject })
            {
                var details = view.AddComponent<UIAllianceDetail>();
                AllianceUi.Labels(view, "NameLabel", "TagLabel", "LeaderLabel", "MembersLabel", "InviteTypeLabel", "PowerLabel", "MotdLabel", "EndgameLevelLabel");
                // Only the description label gets FFEmojiLabelAddon; the labels created just above
                // stay plain.
                Label(view, "DescriptionLabel").gameObject.AddComponent<FFEmojiLabelAddon>();
                var marquee = Child(view, "Marquee");
                marquee.AddComponent<UIPanel>();
                // The marquee object gets a UIPanel and an FFMarqueePanel, whose Label is the
                // child label named Label.
                marquee.AddComponent<FFMarqueePanel>().Label = Label(marquee, "Label");
                AllianceUi.Labels(Child(view, "LoginBonusWidget").AddComponent<UIAllianceLoginBonus>().gameObject, "LabelTimeLeft", "LabelProgress");
                var detailTabs = Child(view, "TabManager").AddComponent<UITabManager>();
                var info = Child(detailTabs.gameObject, "InfoTab");
                if (view == detail.gameObject)
                {
                    details.MemberlistView = members;
                    details.Memberlist = memberlist;
                    // Both the blackmail-creation reference and the blackmailed-list reference
                    // point at the one CreateBlackmailView.
                    details.CreateBlackmailView = details.UIBlackmailedListView = createBlackmail.GetComponent<UIView>();
                    Button(info, "MembersButton", AllianceUi.On(details, "ShowMemberlist"));
                    Button(info, "JoinButton", AllianceUi.On(details, "RequestJoin"));
                    Button(info, "CreateBlackmailButton", AllianceUi.On(details, "ShowCreateBlackmailView"));
                    var diplomacy = Child(detailTabs.gameObject, "DiplomacyTab");
                    // On this view the diplomacy tab carries UIOnTabShowContent with Id diplomacy
                    // and the detail view as its Receiver, whereas AllianceView's diplomacy tab
                    // carries UIDiplomacy.
                    var tab = diplomacy.AddComponent<UIOnTabShowContent>();
                    tab.Id = "diplomacy";
                    tab.Receiver = view;
                    var dropdown = Child(diplomacy, "DiplomacyDropdown").AddComponent<UIDiplomacyDropdown>();
                    dropdown.Dropdown = Child(diplomacy, "DiplomacyStatus").AddComponent<UIPopupList>();
                    // NGUI delivers clicks only to objects that have a collider, so the popup list
                    // gets a BoxCollider; its onChange then calls OnValueChanged on the dropdown
                    // component.
                    dropdown.Dropdown.gameObject.AddComponent<BoxCollider>();
                    dropdown.Dropdown.onChange.Add(AllianceUi.On(dropdown, "OnValueChanged"));
                    Child(Child(diplomacy, "DiplomacyIcon").AddComponent<UIDiplomacyIcon>().gameObject, "Sprite").AddComponent<UISprite>();
                    var blackmailed = Child(diplomacy, "BlackmailedList").AddComponent<UIAllianceBlackmailedList>();
                    // Blackmailed entries are bare labels, so the build callback adds nothing.
                    blackmailed.Prefab = AllianceUi.Prefab<UILabel>("BlackmailedEntry", l => { }).gameObject;
                    Label(blackmailed.gameObject, "TitleLabel");
                    Child(blackmailed.gameObject, "Table").AddComponent<UITable>();
                    // Two buttons: DetailInfoTabButton shows child 0 of TabManager and
                    // DetailDiplomacyTabButton child 1, which must be InfoTab and DiplomacyTab in
                    // that order.
                    AllianceUi.Tabs(view, detailTabs, "DetailInfoTabButton", "DetailDiplomacyTabButton");
                    // Skips the own-alliance section that follows.
                    continue;
                }
                Label(view, "Loyalty").gameObject.AddComponent<UIAllianceLoyalty>();
                var overview = view.AddComponent<UIAllianceOverview>();
                overview.StoreView = store;
                overview.PreselectStoreView = preselect.GetComponent<UIView>();
                overview.JoinAllianceView = join;
                // Unlike the detail view, which reuses the member list view's list, the own view
                // builds a new internal list (own true) on InfoTab's Memberlist child.
                details.Memberlist = AllianceUi.Memberlist(Child(info, "Memberlist"), true);
                var diplomacyTab = Child(detailTabs.gameObject, "DiplomacyTab").AddComponent<UIDiplomacy>();
                // Search results for a new relation use one prefab with an emoji icon and a button
                // that gets no delegate here.
                diplomacyTab.SearchResultPrefab = AllianceUi.Prefab<UIAllianceSearchDiplomacyEntry>("AllianceDiplomacyEntry", e =>
                {
                    AllianceUi.Labels(e.gameObject, "TagLabel", "NameLabel");
                    e.Icon = Label(e.gameObject, "Icon").gameObject.AddComponent<FFEmoji>();
                    e.Button = Button(e.gameObject, null);
                }).gameObject;
                // One relation entry prefab is shared by the friend and the foe list; its
                // RemoveButton calls DeleteEntry on the entry.
                var relation = AllianceUi.Prefab<UIDiplomacyListEntry>("DiplomacyEntry", e =>
                {
                    AllianceUi.Labels(e.gameObject, "TagLabel", "NameLabel");
                    Button(e.gameObject, "RemoveButton", AllianceUi.On(e, "DeleteEntry"));
                }).gameObject;
                // Lists holds the friend list first and the foe list second; DiplomacyList gives
                // each its own child, flag and add button.
                diplomacyTab.Lists = new[] { AllianceUi.DiplomacyList(diplomacyTab, "Friend", relation), AllianceUi.DiplomacyList(diplomacyTab, "Foe", relation) };
                // Tribute builds the logs and withdrawal pop-ups under uiRoot and attaches the
                // tribute widget to the TributeTab child of this tab manager.
                AllianceUi.Tribute(uiRoot, detailTabs.gameObject);
                // Three buttons: members shows child 0 (InfoTab), diplomacy child 1 and tribute
                // child 2, so TabManager's children must be in that order.
                AllianceUi.Tabs(view, detailTabs, "MembersTabButton", "DiplomacyTabButton", "TributeTabButton");
                // The menu button carries two delegates: one toggles the action-menu view, the
                // other calls UpdateButtons on its controller.
                Button(view, "AllianceMenuButton", AllianceUi.On(actions.GetComponent<UIView>(), "Toggle"), AllianceUi.On(actions, "UpdateButtons"));
                Button(view, "AllianceStoreButton", AllianceUi.On(overview, "ShowStore"));
                Button(view, "AllianceGiftsButton", AllianceUi.On(gifts, "Toggle"));
                Button(view, "AllianceInvitationsButton", AllianceUi.On(invitations, "Toggle"));
                Button(view, "AllianceSearchButton", AllianceUi.On(overview, "ShowJoinView"));
            }

            // Each pair is split at the colon: the part before it names the child button and the
            // part after it names the method on the action menu, so "MailAll:WriteAll" wires child
            // MailAll to WriteAll.
            foreach (var pair in new[] { "ShowProfile:ButtonProfile", "EditProfile:ButtonEditProfile", "MailAll:WriteAll", "MailLeader:WriteLeader", "LeaveAlliance:ButtonLeave" })
                Button(actions.gameObject, pair.Split(':')[0], AllianceUi.On(actions, pair.Split(':')[1]));

            var edit = View(uiRoot, "AllianceEditProfile").gameObject.AddComponent<UIAllianceEdit>();
            foreach (var field in new[] { "AllianceTag", "AllianceDescription", "AllianceMotd" }) AllianceUi.Input(edit.gameObject, field);
            AllianceUi.JoinModeSwitch(edit.gameObject, "JoinModeSwitch");
            Button(edit.gameObject, "SaveProfileButton", AllianceUi.On(edit, "RequestSave"));

            var memberMenu = View(uiRoot, "AllianceMemberActionView").gameObject.AddComponent<UIAllianceMemberMenu>();
            Label(memberMenu.gameObject, "LabelTitle");
            // Each name gives both the child and the method, e.g. Kick wires ButtonKick to Kick;
            // the message button is listed apart because its child and method names differ.
            foreach (var name in new[] { "Promote", "Demote", "Kick", "SendResources" }) Button(memberMenu.gameObject, "Button" + name, AllianceUi.On(memberMenu, name));
            Button(memberMenu.gameObject, "ButtonMessage", AllianceUi.On(memberMenu, "SendPrivateMessage"));

            var picker = View(uiRoot, "AlliancePicker").gameObject.AddComponent<UIAlliancePicker>();
            picker.titleLabel = Label(picker.gameObject, "PickerTitle");
            picker.statusLabel = Label(picker.gameObject, "PickerStatus");
            picker.table = Child(picker.gameObject, "PickerTable").AddComponent<UITable>();
            picker.input = AllianceUi.Input(picker.gameObject, "AlliancePickerInput");
            // The bound parameter reads the input's value field when the delegate runs, so
            // OnSearch receives the text as it stands on submit, not as it was at build time.
            picker.input.onSubmit.Add(new EventDelegate(picker, "OnSearch") { parameters = new[] { new EventDelegate.Parameter { obj = picker.input, field = "value" } } });

            // The invitations view gets its list component and entry prefab in one statement; each
            // entry has an emoji-capable body label and accept and decline buttons that act on the
            // entry itself.
            invitations.gameObject.AddComponent<UIInvitationList>().EntryPrefab = AllianceUi.Prefab<UIInvitationEntry>("InvitationEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "Subject", "DateLabel");
                Label(e.gameObject, "Body").gameObject.AddComponent<FFEmojiLabelAddon>();
                Button(e.gameObject, "AcceptButton", AllianceUi.On(e, "Accept"));
                Button(e.gameObject, "DeclineButton", AllianceUi.On(e, "Decline"));
            }).gameObject;

            var shop = store.gameObject.AddComponent<UIAllianceStore>();
            shop.ItemPrefab = AllianceUi.Prefab<UIAllianceStoreEntry>("AllianceStoreEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "NameLabel", "DescriptionLabel", "Count", "OwnCount", "CostSelfLabel", "CostAllianceLabel");
                Button(e.gameObject, "BuySelfButton", AllianceUi.On(e, "BuySelf"));
                Button(e.gameObject, "BuyAllianceButton", AllianceUi.On(e, "BuyAlliance"));
                // UseItemButtonLabel is a child of the use button rather than of the entry.
                Label(Button(e.gameObject, "UseItemButton", AllianceUi.On(e, "UseItem")).gameObject, "UseItemButtonLabel");
            }).gameObject;
            Label(store.gameObject, "LoyaltyLabel");
            // UIAllianceCoins goes on the label's parent, not on the label itself.
            Label(Child(store.gameObject, "CoinsObject"), "CoinsLabel").transform.parent.gameObject.AddComponent<UIAllianceCoins>();
            // Both store tabs also carry UIChangeAllianceStoreMode; TabButton1 calls SetStoreMode
            // and TabButton2 SetRestockMode on the store controller.
            Button(store.gameObject, "TabButton1", AllianceUi.On(shop, "SetStoreMode")).gameObject.AddComponent<UIChangeAllianceStoreMode>();
            Button(store.gameObject, "TabButton2", AllianceUi.On(shop, "SetRestockMode")).gameObject.AddComponent<UIChangeAllianceStoreMode>();
            // The preselect view refers to the same store view that AllianceView's overview gets
            // as StoreView.
            preselect.StoreView = store;
            Button(preselect.gameObject, "SelectStoreButton", AllianceUi.On(preselect, "SelectStore"));
            Button(preselect.gameObject, "SelectRestockButton", AllianceUi.On(preselect, "SelectRestock"));

            var giftList = gifts.gameObject.AddComponent<UIAllianceGifts>();
            giftList.EntryPrefab = AllianceUi.Prefab<UIGiftEntry>("GiftEntry", e =>
            {
                AllianceUi.Labels(e.gameObject, "TitleLabel", "InfoLabel", "TimeLabel");
                Button(e.gameObject, "ClaimButton", AllianceUi.On(e, "Claim"));
            }).gameObject;
            AllianceUi.Labels(gifts.gameObject, "LevelLabel", "PointsLabel");
            // Claiming all and clearing expired gifts act on the list component, while each
            // entry's ClaimButton acts on that entry.
            Button(gifts.gameObject, "ClaimAllButton", AllianceUi.On(giftList, "ClaimAllGifts"));
            Button(gifts.gameObject, "ClearAllButton", AllianceUi.On(giftList, "ClearExpiredGifts"));
        }

        /// <summary>
        /// Shared builders for the alliance screens; each attaches components to named children of
        /// the object it is given and returns the component the caller keeps, if any.
        /// </summary>
        static class AllianceUi
        {
            /// <summary>
            /// NGUI's EventDelegate binds by method name, so the string must match a method on the
            /// target; renaming that method breaks the binding without a compile error.
            /// </summary>
            internal static EventDelegate On(MonoBehaviour target, string method)
            {
                return new EventDelegate(target, method);
            }

            /// <summary>
            /// For labels that only need to exist; the created labels are not returned.
            /// </summary>
            internal static void Labels(GameObject parent, params string[] names)
            {
                foreach (var name in names) Label(parent, name);
            }

            /// <summary>
            /// onSubmit is optional; when it is null the input gets no submit handler.
            /// </summary>
            internal static UIInput Input(GameObject parent, string name, EventDelegate onSubmit = null)
            {
                var input = Child(parent, name).AddComponent<UIInput>();
                if (onSubmit != null) input.onSubmit.Add(onSubmit);
                return input;
            }

            /// <summary>
            /// Gives EngineLoop.Prefab a factory that makes a new object called name with a T on
            /// it, lets build fill that component in and returns the object; the T is then fetched
            /// back from whatever Prefab returns.
            /// </summary>
            internal static T Prefab<T>(string name, Action<T> build) where T : Component
            {
                return EngineLoop.Prefab(() =>
                {
                    var component = new GameObject(name).AddComponent<T>();
                    build(component);
                    return component.gameObject;
                }).GetComponent<T>();
            }

            /// <summary>
            /// The switch object itself is the button, calling SwitchNext; its JoinModeLabel child
            /// becomes OwnLabel.
            /// </summary>
            internal static void JoinModeSwitch(GameObject parent, string name)
            {
                var mode = Child(parent, name).AddComponent<UIJoinModeSwitch>();
                mode.OwnLabel = Label(mode.gameObject, "JoinModeLabel");
                Button(mode.gameObject, null, On(mode, "SwitchNext"));
            }

            // Tab contents are the manager's children; the buttons sit beside it.
            internal static void Tabs(GameObject view, UITabManager manager, params string[] buttons)
            {
                // The content array is replaced and sized to the number of buttons.
                manager.TabContentObject = new GameObject[buttons.Length];
                for (int i = 0; i < buttons.Length; i++)
                {
                    // Content i is the manager's child i, so the manager needs at least as many
                    // children as there are buttons; Unity's GetChild throws for an index past the
                    // end.
                    manager.TabContentObject[i] = manager.transform.GetChild(i).gameObject;
                    var tab = Child(view, buttons[i]).AddComponent<UITabButton>();
                    tab.Manager = manager;
                    tab.TabContentIndex = i;
                    tab.gameObject.AddComponent<UISprite>();
                    Button(tab.gameObject, null, On(tab, "SelectTabIndex"));
                }
            }

            internal static UIAllianceMemberlist Memberlist(GameObject holder, bool own)
            {
                // own sets Internal: true for AllianceView's list, false for the list on the
                // member list view.
                var list = holder.AddComponent<UIAllianceMemberlist>();
                list.Internal = own;
                list.MemberTable = Child(list.gameObject, "MemberTable").AddComponent<UITable>();
                list.MemberEntryPrefab = Prefab<UIMemberlistEntry>("MemberEntry", e =>
                {
                    Labels(e.gameObject, "NameLabel", "PowerLabel");
                    Button(e.gameObject, null, On(e, "ShowMenu"));
                }).gameObject;
                // Role sub-headers are their own prefab, holding only a label.
                list.SubHeaderPrefab = Prefab<UIMemberlistSubHeader>("RoleHeader", e => Label(e.gameObject, "Label")).gameObject;
                return list;
            }

            internal static UIDiplomacyList DiplomacyList(UIDiplomacy diplomacy, string kind, GameObject entry)
            {
                var list = Child(diplomacy.gameObject, kind + "List").AddComponent<UIDiplomacyList>();
                // Only the exact kind "Friend" sets Friend; "Foe" leaves it false.
                list.Friend = kind == "Friend";
                list.EntryPrefab = entry;
                list.Grid = Child(list.gameObject, "Grid").AddComponent<UIGrid>();
                list.StatusLabel = Label(list.gameObject, "StatusLabel");
                Child(Child(list.gameObject, "Icon").AddComponent<UIDiplomacyIcon>().gameObject, "Sprite").AddComponent<UISprite>();
                // The kind also names the add button and the picker method, e.g. Foe gives child
                // AddFoeButton wired to PickFoe on the diplomacy tab.
                list.AddButton = Button(list.gameObject, "Add" + kind + "Button", On(diplomacy, "Pick" + kind)).gameObject;
                return list;
            }

            internal static UIResourcesContainerWidget ResourceRow(GameObject parent, string name)
            {
                var row = Child(parent, name).AddComponent<UIResourcesContainerWidget>();
                // Five labels named after the row: ResourceRow(parent, "Funds") gives FundsType1
                // to FundsType5 in Labels[0] to Labels[4].
                row.Labels = new UILabel[5];
                for (int i = 0; i < 5; i++) row.Labels[i] = Label(row.gameObject, name + "Type" + (i + 1));
                return row;
            }

            // The tribute tab with its logs and withdrawal pop-ups.
            internal static void Tribute(GameObject uiRoot, GameObject tabs)
            {
                var logs = View(uiRoot, "BlackmailingLogsView").gameObject.AddComponent<UIBlackmailingLogs>();
                logs.Title = Label(logs.gameObject, "LogsTitle");
                logs.Table = Child(logs.gameObject, "LogsTable").AddComponent<UITable>();
                logs.HeaderPrefab = Prefab<UILabel>("LogHeader", l => { }).gameObject;
                logs.DealPrefab = Prefab<UIBlackmailingDealEntry>("DealEntry", e => Label(e.gameObject, "Label")).gameObject;
                // Log entries reuse UIResourcesContainerWidget as ResourceRow does, but their five
                // labels are named Type1 to Type5 without a prefix, and Title and Extra labels
                // follow.
                logs.LogPrefab = Prefab<UIResourcesContainerWidget>("LogEntry", e =>
                {
                    e.Labels = new UILabel[5];
                    for (int i = 0; i < 5; i++) e.Labels[i] = Label(e.gameObject, "Type" + (i + 1));
                    Labels(e.gameObject, "Title", "Extra");
                }).gameObject;
                // The more button in each instance of this prefab calls LoadMore on this logs
                // view.
                logs.MorePrefab = Prefab<UIButton>("LogMoreButton", b => b.onClick.Add(On(logs, "LoadMore"))).gameObject;

                var funds = View(uiRoot, "WithdrawFundsView").gameObject.AddComponent<UIAllianceWithdrawFunds>();
                funds.SliderGroup = Child(funds.gameObject, "SliderGroup").AddComponent<FFSliderGroupConstraint>();
                funds.Sliders = new UILabeledSlider[5];
                // Five sliders, one per resource type: slider i is WithdrawType(i+1) under
                // SliderGroup with amount label WithdrawType(i+1)Amount, so i = 0 gives
                // WithdrawType1 and WithdrawType1Amount; each change calls CheckLimits on the
                // withdraw view and a click calls ShowNumpad on that slider.
                for (int i = 0; i < 5; i++)
                {
                    funds.Sliders[i] = Child(funds.SliderGroup.gameObject, "WithdrawType" + (i + 1)).AddComponent<UILabeledSlider>();
                    funds.Sliders[i].Slider = Child(funds.Sliders[i].gameObject, "Slider").AddComponent<UISlider>();
                    funds.Sliders[i].Slider.onChange.Add(On(funds, "CheckLimits"));
                    funds.Sliders[i].SliderLabel = Label(funds.Sliders[i].gameObject, "WithdrawType" + (i + 1) + "Amount");
                    Button(funds.Sliders[i].gameObject, null, On(funds.Sliders[i], "ShowNumpad"));
                }
                Labels(funds.gameObject, "LimitLabel", "ResetLabel");
                funds.SubmitButton = Button(funds.gameObject, "WithdrawSubmitButton", On(funds, "Submit"));

                var widget = Child(tabs, "TributeTab").AddComponent<UIBlackmailingWidget>();
                widget.Days = 7;
                widget.RssLimit = 1000000;
                // The widget links the logs and withdraw views built above, which its details and
                // withdraw buttons below call into.
                widget.DetailsView = logs;
                widget.FundsView = funds;
                Labels(widget.gameObject, "IncomingLabel", "OutgoingLabel", "TaxLabel", "CapacityLabel");
                widget.IncomingResources = ResourceRow(widget.gameObject, "Incoming");
                widget.OutgoingResources = ResourceRow(widget.gameObject, "Outgoing");
                widget.Funds = ResourceRow(widget.gameObject, "Funds");
                Button(widget.gameObject, "IncomingDetailsButton", On(widget, "ShowIncomingDetails"));
                Button(widget.gameObject, "OutgoingDetailsButton", On(widget, "ShowOutgoingDetails"));
                Button(widget.gameObject, "WithdrawLogButton", On(widget, "ShowWithdrawDetails"));
                // Only the withdraw button is listed in IfLeaderOrCoLeader; the three details
                // buttons are not.
                widget.IfLeaderOrCoLeader = new[] { Button(widget.gameObject, "WithdrawButton", On(widget, "ShowWithdraw")).gameObject };
            }
        }
    }
}
