/*
 * Builds the progression views in one pass. BuildProgression looks up the bottom menu once and
 * passes it to one builder per feature. Each builder creates its view, attaches the behaviour
 * component, fills its fields with tables, labels and prefabs, and wires buttons by method name.
 * Menu buttons either open a view through UIJumpToView or call a UIViewManager method through a
 * lambda that runs at click time. Helpers at the end build the shared pieces: scrolled tables,
 * highscore and title rows, reward rows and labelled progress bars.
 */
using System.Linq;
using UnityEngine;

namespace Start
{
    // Progression and competition: the bottom menu's buttons for missions, events, highscores,
    // most wanted and polls, the quest suggestion on the base view, and their views (named after
    // UIViewManager's fields where it opens them); the assign-titles view the player menu opens.
    public static partial class Scenes
    {
        static partial void BuildProgression(GameObject uiRoot)
        {
            // Every builder except Titles adds a button to this menu. If BottomMenu/MainMenu is
            // missing, Find returns null and the .gameObject access throws before anything is
            // built.
            var menu = uiRoot.transform.Find("BottomMenu/MainMenu").gameObject;
            Progression.Missions(uiRoot, menu);
            Progression.Events(uiRoot, menu);
            Progression.Highscores(uiRoot, menu);
            Progression.Titles(uiRoot);
            Progression.Polls(uiRoot, menu);
        }

        static class Progression
        {
            public static void Missions(GameObject uiRoot, GameObject menu)
            {
                // The lambda reads UIViewManager.Instance when the button is clicked, not while
                // the scene is built. The button's MissionCounter child carries the count label, a
                // tween group and the counter notification.
                var counter = Child(Button(menu, "MainMenuButtonMission", Call(() => UIViewManager.Instance.ShowMissionOverview())).gameObject, "MissionCounter");
                Label(counter, "Count");
                counter.AddComponent<UITweenGroup>();
                counter.AddComponent<UIMissionCounterNotification>();
                // The quest suggestion on the base view is itself a label, and clicking it opens
                // the guide for the recommended achievement.
                var suggestion = Button(uiRoot.transform.Find("BaseView").gameObject, "QuestSuggestion", Call(() => UIViewManager.Instance.ShowGuideForRecommendedAchievement())).gameObject;
                suggestion.AddComponent<UILabel>();
                suggestion.AddComponent<UIQuestSuggestion>();
                Child(uiRoot, "MissionCompleteAnimator").AddComponent<UIMissionCompleteAnimator>();

                var view = View(uiRoot, "MissionOverview");
                var missions = view.gameObject.AddComponent<UIMissionView>();
                Button(view.gameObject, "ButtonClose", new EventDelegate(view, "Hide"));
                // Tab content lives at Content/ContentMain/TabContent. Its children are indexed 0
                // Achievements, 1 Missions and 2 AllianceMissions, and the mission fields below
                // rely on these indices.
                var tabContent = Child(Child(Child(view.gameObject, "Content"), "ContentMain"), "TabContent");
                var tabs = tabContent.AddComponent<UITabManager>();
                tabs.TabContentObject = new[] { Child(tabContent, "Achievements"), Child(tabContent, "Missions"), Child(tabContent, "AllianceMissions") };
                for (int i = 0; i < tabs.TabContentObject.Length; i++)
                {
                    // Tab buttons are named after the content objects (TabAchievements,
                    // TabMissions, TabAllianceMissions), and each selects its own index.
                    var tab = Child(view.gameObject, "Tab" + tabs.TabContentObject[i].name).AddComponent<UITabButton>();
                    tab.Manager = tabs;
                    tab.TabContentIndex = i;
                    tab.gameObject.AddComponent<UISprite>();
                    Button(tab.gameObject, null, new EventDelegate(tab, "SelectTabIndex"));
                }

                missions.AchievementsTable = Table(tabs.TabContentObject[0], "AchievementsTable");
                // The Missions tab holds the daily table, its refresh countdown and the refresh
                // button.
                var daily = tabs.TabContentObject[1];
                missions.DailyTable = Table(daily, "DailyTable");
                missions.RefreshCountdownLabelPlayer = Label(daily, "RefreshCountdownLabelPlayer");
                Button(daily, "ButtonRefreshMissions", new EventDelegate(missions, "RefreshPersonalQuests"));
                // The alliance tab splits into one object for players with a syndicate and one for
                // players without. The alliance table and its refresh controls go under
                // HasSyndicate only.
                missions.HasSyndicate = Child(tabs.TabContentObject[2], "HasSyndicate");
                missions.NoSyndicate = Child(tabs.TabContentObject[2], "NoSyndicate");
                Label(missions.NoSyndicate, "Text", "ui.missions_no_syndicate");
                missions.AllianceTable = Table(missions.HasSyndicate, "AllianceTable");
                missions.RefreshCountdownLabelAlliance = Label(missions.HasSyndicate, "RefreshCountdownLabelAlliance");
                Button(missions.HasSyndicate, "ButtonRefreshAllianceMissions", new EventDelegate(missions, "RefreshAllianceQuests"));

                // The subheader prefab for the achievement list is a sprite with a Title label.
                missions.AchievementSubheaderPrefab = EngineLoop.Prefab(() =>
                {
                    var header = new GameObject("AchievementSubheader");
                    header.AddComponent<UISprite>();
                    header.AddComponent<UIMissionSubheader>();
                    Label(header, "Title");
                    return header;
                });
                // Each achievement row gets claim, go-to and rewards-toggle buttons. ClaimButton
                // and GotoButton are kept on the entry as objects, and the toggle is not kept.
                missions.AchievementPrefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Achievement").AddComponent<UIAchievementEntry>();
                    entry.gameObject.AddComponent<UISprite>();
                    entry.RewardPrefab = RewardRow();
                    entry.ClaimButton = Button(entry.gameObject, "ButtonClaim", new EventDelegate(entry, "ClaimRewards")).gameObject;
                    entry.GotoButton = Button(entry.gameObject, "ButtonGoto", new EventDelegate(entry, "StartGuideForAchievement")).gameObject;
                    Button(entry.gameObject, "ButtonRewards", new EventDelegate(entry, "Toggle"));
                    return entry.gameObject;
                });
                missions.QuestPrefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Mission").AddComponent<UIMissionEntry>();
                    entry.gameObject.AddComponent<UISprite>();
                    entry.RarityColors = new[] { Color.white };
                    entry.RewardPrefab = RewardRow();
                    // The mission's main button is kept on the entry; the rewards toggle only
                    // calls Toggle.
                    entry.Button = Button(entry.gameObject, "ButtonMission", new EventDelegate(entry, "ClickButton"));
                    Button(entry.gameObject, "ButtonRewards", new EventDelegate(entry, "Toggle"));
                    return entry.gameObject;
                });
            }

            public static void Events(GameObject uiRoot, GameObject menu)
            {
                // The view is created before the menu button because Jump needs it as the target.
                // The button's EventTime child then shows the event time.
                var view = View(uiRoot, "EventOverview");
                var events = view.gameObject.AddComponent<UIEventOverview>();
                Child(Jump(menu, "MainMenuButtonEvents", view), "EventTime").AddComponent<UIEventTimeLabel>();
                Button(view.gameObject, "ButtonClose", new EventDelegate(view, "Hide"));
                Button(view.gameObject, "TabPlayerEvents", new EventDelegate(events, "ShowPlayerEvents"));
                Button(view.gameObject, "TabAllianceEvents", new EventDelegate(events, "ShowAllianceEvents"));
                Button(view.gameObject, "TabServerEvents", new EventDelegate(events, "ShowServerEvents"));
                Button(view.gameObject, "TabHistory", new EventDelegate(events, "ShowHistory"));
                // The four tab buttons call UIEventOverview methods directly; the UITabGroup on
                // Tabs is stored separately.
                events.TabGroup = Child(view.gameObject, "Tabs").AddComponent<UITabGroup>();

                // EventTab holds the current event, and HistoryTab below holds past events.
                events.EventTab = Child(view.gameObject, "EventTab");
                events.EventTab.AddComponent<UIWidget>();
                Child(events.EventTab, "EventTime").AddComponent<UIEventTimeLabel>();
                // The tasks, point-rewards and rank-rewards tables are nested under the Document
                // table's object.
                events.DocumentTable = Table(events.EventTab, "Document");
                events.TasksTable = Child(events.DocumentTable.gameObject, "Tasks").AddComponent<UITable>();
                events.RewardsPointsTable = Child(events.DocumentTable.gameObject, "PointRewards").AddComponent<UITable>();
                events.RewardsRanksTable = Child(events.DocumentTable.gameObject, "RankRewards").AddComponent<UITable>();
                Button(events.EventTab, "ButtonHighscore", new EventDelegate(events, "ShowHighscoreCurrentEvent"));
                Button(events.EventTab, "ButtonRankRewards", new EventDelegate(events, "ShowHighscoreRewardsDetail"));
                events.JumpServerButton = Button(events.EventTab, "ButtonJumpServer", new EventDelegate(events, "JumpToServerCenter"));
                events.LastEventObject = Child(events.EventTab, "LastEvent");
                // The last-event block starts hidden.
                events.LastEventObject.SetActive(false);
                Button(events.LastEventObject, "ButtonLastHighscore", new EventDelegate(events, "ShowHighscoreLastEvent"));
                events.LastServerEventProgressbar = Child(Child(events.LastEventObject, "ServerProgress"), "Bar").AddComponent<UISprite>();
                // These nine labels are created under EventTab, and several of them are looked up
                // by name below.
                foreach (string name in new[] { "TimeLabelText", "EventStatusLabel", "EventTaskLabel", "EventTaskDescriptionLabel", "EventTaskExtraLabel", "EventCurrentPointsLabel", "ServerEventReward", "ServerEventProgressbarLeft", "ServerEventProgressbarRight" })
                    Label(events.EventTab, name);
                foreach (string name in new[] { "LastEventTaskLabel", "LastEventTaskDescriptionLabel", "LastEventCurrentPointsLabel", "LastEventRankLabel", "LastServerEventProgressbarLeft", "LastServerEventProgressbarRight" })
                    Label(events.LastEventObject, name);
                // Each call adds its own Progress child: one under EventTab and one under
                // LastEventObject.
                events.Progressbar = ProgressBar(events.EventTab);
                events.ProgressbarLastEvent = ProgressBar(events.LastEventObject);
                Label(events.EventTab, "NoEventObject", "ui.events_none");
                // Transform.Find searches only the direct children of EventTab, so each name must
                // match an object created directly under it above. A name that is not found makes
                // Find return null and the .gameObject access throw. shared holds 8 found objects
                // plus the tasks and rank tables, 10 in all.
                var shared = new[] { "EventTime", "TimeLabelText", "EventStatusLabel", "EventTaskLabel", "EventTaskDescriptionLabel", "EventCurrentPointsLabel", "ButtonHighscore", "ButtonRankRewards" }
                    .Select(name => events.EventTab.transform.Find(name).gameObject).Concat(new[] { events.TasksTable.gameObject, events.RewardsRanksTable.gameObject }).ToArray();
                // The defaults are the progress bar and the point-rewards table. The current event
                // shows shared plus these defaults, 12 objects.
                events.DefaultEventObjects = new[] { events.Progressbar.gameObject, events.RewardsPointsTable.gameObject };
                events.CurrentEventObject = shared.Concat(events.DefaultEventObjects).ToArray();
                // A server event shows shared plus five server-only objects, 15 in all, without
                // the default bar and point rewards.
                events.ServerEventObjects = shared.Concat(new[] { "EventTaskExtraLabel", "ServerEventReward", "ServerEventProgressbarLeft", "ServerEventProgressbarRight", "ButtonJumpServer" }
                    .Select(name => events.EventTab.transform.Find(name).gameObject)).ToArray();
                events.TaskRowPrefab = EngineLoop.Prefab(() => new GameObject("Task").AddComponent<UIEventTaskEntry>().gameObject);
                events.RewardsRanksRowPrefab = EngineLoop.Prefab(() => new GameObject("Reward").AddComponent<UIEventRewardEntry>().gameObject);
                events.RewardsPointsRowPrefab = EngineLoop.Prefab(() =>
                {
                    var row = new GameObject("PointReward").AddComponent<UIPointRewardEntry>();
                    // The point-reward row reuses the rank reward row prefab for its rewards. That
                    // field is assigned just before this builder is created.
                    row.RewardPrefab = events.RewardsRanksRowPrefab;
                    return row.gameObject;
                });

                events.HistoryTab = Child(view.gameObject, "HistoryTab");
                events.HistoryTab.AddComponent<UIWidget>();
                events.HistoryTab.SetActive(false);
                // UIEventHistory sits on HistoryTab itself. Each past-event entry carries both
                // player and alliance highscore row prefabs, plus a button that shows its
                // highscore.
                var history = events.HistoryTab.AddComponent<UIEventHistory>();
                history.HistoryTable = Table(events.HistoryTab, "HistoryTable");
                history.HistoryEntryPrefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("PastEvent").AddComponent<UIEventHistoryEntry>();
                    entry.HighscorePrefabPlayer = HighscoreRow<UIHighscoreEntry>("ShowMemberDetail");
                    entry.HighscorePrefabAlliance = HighscoreRow<UIHighscoreEntryAlliance>("ShowAllianceDetail");
                    Button(entry.gameObject, "ButtonHighscore", new EventDelegate(entry, "ShowHighscore"));
                    return entry.gameObject;
                });

                // The rows of the rewards detail view reuse the rank reward row prefab, and its
                // headers are a single Label.
                events.DetailView = View(uiRoot, "EventRewardsDetail");
                Button(events.DetailView.gameObject, "ButtonClose", new EventDelegate(events.DetailView, "Hide"));
                events.DetailTable = Table(events.DetailView.gameObject, "DetailTable");
                events.DetailRewardPrefab = events.RewardsRanksRowPrefab;
                events.DetailHeaderPrefab = EngineLoop.Prefab(() =>
                {
                    var header = new GameObject("Ranks");
                    Label(header, "Label");
                    return header;
                });

                var highscoreView = View(uiRoot, "EventHighscoreView");
                var highscore = highscoreView.gameObject.AddComponent<UIEventHighscore>();
                Button(highscoreView.gameObject, "ButtonClose", new EventDelegate(highscoreView, "Hide"));
                highscore.HighscoreTable = Table(highscoreView.gameObject, "HighscoreTable");
                // The event highscore uses the same row builders as the main highscore view.
                highscore.HighscorePrefabSingle = HighscoreRow<UIHighscoreEntry>("ShowMemberDetail");
                highscore.HighscorePrefabAlliance = HighscoreRow<UIHighscoreEntryAlliance>("ShowAllianceDetail");
            }

            public static void Highscores(GameObject uiRoot, GameObject menu)
            {
                var view = View(uiRoot, "HighscoreView");
                Jump(menu, "MainMenuButtonHighscore", view);
                var highscores = view.gameObject.AddComponent<UIHighscoreView>();
                highscores.TabGroup = Child(view.gameObject, "Tabs").AddComponent<UITabGroup>();
                Button(view.gameObject, "ButtonClose", new EventDelegate(view, "Hide"));
                Button(view.gameObject, "TabAlliances", new EventDelegate(highscores, "GetAllianceHighscore"));
                Button(view.gameObject, "TabPlayers", new EventDelegate(highscores, "GetPlayerHighscore"));
                Button(view.gameObject, "TabOwn", new EventDelegate(highscores, "GetOwnHighscore"));
                // The regional tab also gets a Label whose object carries
                // UIRegionalHighscoreLabel.
                Label(Button(view.gameObject, "TabRegional", new EventDelegate(highscores, "GetRegionalHighscore")).gameObject, "Label").gameObject.AddComponent<UIRegionalHighscoreLabel>();
                Button(view.gameObject, "ButtonSeasonInfo", new EventDelegate(highscores, "ShowSeasonInfo"));
                highscores.SeasonInfo = Child(view.gameObject, "SeasonInfo");
                highscores.SeasonInfoLabel = Label(highscores.SeasonInfo, "SeasonInfoLabel");
                highscores.Table = Table(view.gameObject, "Table");
                // Table places the table under a Scroll object that has a UIPanel, so the table's
                // parent supplies HighscorePanel.
                highscores.HighscorePanel = highscores.Table.transform.parent.GetComponent<UIPanel>();
                highscores.PlayerEntryPrefab = HighscoreRow<UIHighscoreEntry>("ShowMemberDetail");
                highscores.AllianceEntryPrefab = HighscoreRow<UIHighscoreEntryAlliance>("ShowAllianceDetail");

                var wantedView = View(uiRoot, "MostWanted");
                Jump(menu, "MainMenuButtonMostWanted", wantedView);
                var wanted = wantedView.gameObject.AddComponent<UIMostWanted>();
                // The request watcher sits on the Loading child. The two tab buttons get their
                // UITabButton only after their click delegates and are stored as TabGlobal and
                // TabUser.
                wanted.Watcher = Child(wantedView.gameObject, "Loading").AddComponent<UIWatchRequest>();
                Button(wantedView.gameObject, "ButtonClose", new EventDelegate(wantedView, "Hide"));
                wanted.TabGlobal = Button(wantedView.gameObject, "TabGlobal", new EventDelegate(wanted, "ShowGlobal")).gameObject.AddComponent<UITabButton>();
                wanted.TabUser = Button(wantedView.gameObject, "TabNear", new EventDelegate(wanted, "ShowNear")).gameObject.AddComponent<UITabButton>();
                wanted.Table = Table(wantedView.gameObject, "Table");
                // Each most-wanted row has a button that jumps to its coordinates.
                wanted.Prefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Wanted").AddComponent<UIMostWantedEntry>();
                    entry.OverwriterRankColors = new[] { Color.white };
                    Button(entry.gameObject, "ButtonJump", new EventDelegate(entry, "JumpToCoords"));
                    return entry.gameObject;
                });
            }

            public static void Titles(GameObject uiRoot)
            {
                // The titles view is built as a plain object that starts inactive, with a panel
                // and a tween group, instead of through View. Its close button calls Hide on
                // UIAssignTitlesView.
                var go = Child(uiRoot, "AssignTitlesView");
                go.SetActive(false);
                go.AddComponent<UIPanel>();
                var titles = go.AddComponent<UIAssignTitlesView>();
                go.AddComponent<UITweenGroup>();
                Button(go, "ButtonClose", new EventDelegate(titles, "Hide"));
                titles.Table = Table(go, "Table");
                // The table's parent is the Scroll object that Table gave a UIScrollView.
                titles.ScrollView = titles.Table.transform.parent.GetComponent<UIScrollView>();
                // One row builder serves the list prefab and the two fixed rows, TitlePositive and
                // TitleNegative, and each gets its own assign button.
                titles.EntryPrefab = EngineLoop.Prefab(() => TitleRow(new GameObject("Title")).gameObject);
                titles.TitlePositive = TitleRow(Child(go, "TitlePositive"));
                titles.TitleNegative = TitleRow(Child(go, "TitleNegative"));
            }

            public static void Polls(GameObject uiRoot, GameObject menu)
            {
                var view = View(uiRoot, "PollView");
                // As with missions, the polls button calls UIViewManager through a lambda rather
                // than jumping to the view.
                Button(menu, "MainMenuButtonPolls", Call(() => UIViewManager.Instance.ShowPolls()));
                var polls = view.gameObject.AddComponent<UIPollListView>();
                Button(view.gameObject, "ButtonClose", new EventDelegate(view, "Hide"));
                Button(view.gameObject, "ButtonPrevious", new EventDelegate(polls, "PrevPoll"));
                Button(view.gameObject, "ButtonNext", new EventDelegate(polls, "NextPoll"));
                polls.VoteButton = Button(view.gameObject, "ButtonVote", new EventDelegate(polls, "OnVoteClicked")).gameObject;
                // A UIGrid lays out the options. Each option prefab gets a button with no delegate
                // of its own.
                polls.Grid = Child(view.gameObject, "Options").AddComponent<UIGrid>();
                polls.OptionPrefab = EngineLoop.Prefab(() =>
                {
                    var option = new GameObject("Option").AddComponent<UIPollOption>();
                    Button(option.gameObject, null);
                    return option.gameObject;
                });
            }

            /// <summary>
            /// Adds a UITitleListEntry to go, plus an assign button that calls it. It works the
            /// same on new objects and on existing children.
            /// </summary>
            static UITitleListEntry TitleRow(GameObject go)
            {
                var entry = go.AddComponent<UITitleListEntry>();
                entry.AssignButton = Button(go, "ButtonAssign", new EventDelegate(entry, "OnAssignButtonPressed")).gameObject;
                return entry;
            }

            /// <summary>
            /// Builds a highscore row prefab. T picks the entry type (UIHighscoreEntry or a
            /// subtype), and onClick names the method a click calls on that entry, such as
            /// ShowMemberDetail for players or ShowAllianceDetail for alliances.
            /// </summary>
            static GameObject HighscoreRow<T>(string onClick) where T : UIHighscoreEntry
            {
                return EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Rank").AddComponent<T>();
                    entry.gameObject.AddComponent<UILabelWithIcons>();
                    entry.OverwriterRankColors = new[] { Color.white };
                    entry.OverwriteRankSpriteNames = new[] { "" };
                    Button(entry.gameObject, null, new EventDelegate(entry, onClick));
                    return entry.gameObject;
                });
            }

            /// <summary>
            /// Adds a Progress child under parent with a sprite and a UILabeledProgressBar, whose
            /// step labels come from a Step label prefab.
            /// </summary>
            static UILabeledProgressBar ProgressBar(GameObject parent)
            {
                var bar = Child(parent, "Progress");
                bar.AddComponent<UISprite>();
                var progress = bar.AddComponent<UILabeledProgressBar>();
                progress.LabelPrefab = EngineLoop.Prefab(() => new GameObject("Step").AddComponent<UILabel>().gameObject);
                return progress;
            }

            /// <summary>
            /// Builds the reward row used by achievement and mission entries: a sprite, a Name
            /// label and an Icon sprite.
            /// </summary>
            static GameObject RewardRow()
            {
                var row = new GameObject("Reward");
                row.AddComponent<UISprite>();
                Label(row, "Name");
                Child(row, "Icon").AddComponent<UISprite>();
                return row;
            }

            /// <summary>
            /// Adds UIJumpToView to the named menu child, points it at target, and makes that child
            /// a button that calls JumpTo. It returns the button's object so callers can add
            /// children, as Events does with EventTime.
            /// </summary>
            static GameObject Jump(GameObject menu, string name, UIView target)
            {
                var jump = Child(menu, name).AddComponent<UIJumpToView>();
                jump.TargetView = target;
                return Button(jump.gameObject, null, new EventDelegate(jump, "JumpTo")).gameObject;
            }

            /// <summary>
            /// Each table sits in a Scroll child of parent that gets a UIPanel and a UIScrollView.
            /// Callers that need the panel or the scroll view read it from the table's parent.
            /// </summary>
            static UITable Table(GameObject parent, string name)
            {
                var scroll = Child(parent, "Scroll");
                scroll.AddComponent<UIPanel>();
                scroll.AddComponent<UIScrollView>();
                return Child(scroll, name).AddComponent<UITable>();
            }

            /// <summary>
            /// Wraps a callback in an EventDelegate. When the callback is a lambda, anything it
            /// reads, such as UIViewManager.Instance, is resolved at click time.
            /// </summary>
            static EventDelegate Call(EventDelegate.Callback call)
            {
                return new EventDelegate(call);
            }
        }
    }
}
