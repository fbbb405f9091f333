using UnityEngine;

namespace Start
{
    // Progression and competition: missions and achievements, timed events, highscores and most
    // wanted, titles, polls; the views the view manager opens, named after its fields.
    public static partial class Scenes
    {
        static partial void BuildProgression(GameObject uiRoot)
        {
            Progression.Missions(uiRoot);
            Progression.Suggestion(uiRoot);
            Progression.Events(uiRoot);
            Progression.Highscores(uiRoot);
            Progression.Titles(uiRoot);
            Progression.Polls(uiRoot);
        }

        static class Progression
        {
            public static void Missions(GameObject uiRoot)
            {
                var menu = Path(uiRoot, "BottomMenu/MainMenu");
                var missionButton = Button(menu, "MainMenuButtonMission", () => UIViewManager.Instance.ShowMissionOverview());
                var counter = Child(missionButton.gameObject, "MissionCounter");
                Child(counter, "Count").AddComponent<UILabel>();
                counter.AddComponent<UITweenGroup>();
                counter.AddComponent<UIMissionCounterNotification>();

                var view = View(uiRoot, "MissionOverview");
                var missions = view.gameObject.AddComponent<UIMissionView>();
                var tabContent = Path(view.gameObject, "Content/ContentMain/TabContent");
                var tabs = tabContent.AddComponent<UITabManager>();
                var achievements = Child(tabContent, "Achievements");
                var daily = Child(tabContent, "Missions");
                var alliance = Child(tabContent, "AllianceMissions");
                tabs.TabContentObject = new[] { achievements, daily, alliance };
                var tabButtons = Child(view.gameObject, "Tabs");
                for (int i = 0; i < 3; i++)
                {
                    var tab = Child(tabButtons, "Tab" + tabs.TabContentObject[i].name).AddComponent<UITabButton>();
                    tab.Manager = tabs;
                    tab.TabContentIndex = i;
                    tab.gameObject.AddComponent<UISprite>();
                    tab.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(tab, "SelectTabIndex"));
                }
                Button(view.gameObject, "ButtonClose", () => view.Hide());

                missions.AchievementsTable = Table(achievements, "AchievementsTable");
                missions.DailyTable = Table(daily, "DailyTable");
                missions.RefreshCountdownLabelPlayer = Child(daily, "RefreshCountdownLabelPlayer").AddComponent<UILabel>();
                Button(daily, "ButtonRefreshMissions", () => missions.RefreshPersonalQuests());
                missions.HasSyndicate = Child(alliance, "HasSyndicate");
                missions.NoSyndicate = Child(alliance, "NoSyndicate");
                missions.AllianceTable = Table(missions.HasSyndicate, "AllianceTable");
                missions.RefreshCountdownLabelAlliance = Child(missions.HasSyndicate, "RefreshCountdownLabelAlliance").AddComponent<UILabel>();
                Button(missions.HasSyndicate, "ButtonRefreshAllianceMissions", () => missions.RefreshAllianceQuests());

                missions.AchievementSubheaderPrefab = EngineLoop.Prefab(() =>
                {
                    var header = new GameObject("AchievementSubheader");
                    header.AddComponent<UISprite>();
                    header.AddComponent<UIMissionSubheader>();
                    Child(header, "Title").AddComponent<UILabel>();
                    return header;
                });
                missions.AchievementPrefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Achievement").AddComponent<UIAchievementEntry>();
                    entry.gameObject.AddComponent<UISprite>();
                    entry.RewardPrefab = RewardRow();
                    entry.ClaimButton = Button(entry.gameObject, "ButtonClaim", null).gameObject;
                    entry.ClaimButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(entry, "ClaimRewards"));
                    entry.GotoButton = Button(entry.gameObject, "ButtonGoto", null).gameObject;
                    entry.GotoButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(entry, "StartGuideForAchievement"));
                    Child(entry.gameObject, "ButtonRewards").AddComponent<UIButton>().onClick.Add(new EventDelegate(entry, "Toggle"));
                    return entry.gameObject;
                });
                missions.QuestPrefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Mission").AddComponent<UIMissionEntry>();
                    entry.gameObject.AddComponent<UISprite>();
                    entry.RarityColors = new[] { Color.white };
                    entry.RewardPrefab = RewardRow();
                    entry.Button = Child(entry.gameObject, "ButtonMission").AddComponent<UIButton>();
                    entry.Button.onClick.Add(new EventDelegate(entry, "ClickButton"));
                    Child(entry.gameObject, "ButtonRewards").AddComponent<UIButton>().onClick.Add(new EventDelegate(entry, "Toggle"));
                    return entry.gameObject;
                });

                var animator = new GameObject("MissionCompleteAnimator");
                animator.transform.SetParent(uiRoot.transform);
                animator.AddComponent<UIMissionCompleteAnimator>();
            }

            public static void Suggestion(GameObject uiRoot)
            {
                var suggestion = Button(uiRoot, "QuestSuggestion", () => UIViewManager.Instance.ShowGuideForRecommendedAchievement());
                suggestion.gameObject.AddComponent<UILabel>();
                suggestion.gameObject.AddComponent<UIQuestSuggestion>();
            }

            public static void Events(GameObject uiRoot)
            {
                var view = View(uiRoot, "EventOverview");
                var events = view.gameObject.AddComponent<UIEventOverview>();
                events.TabGroup = Child(view.gameObject, "Tabs").AddComponent<UITabGroup>();
                Jump(Path(uiRoot, "BottomMenu/MainMenu"), "MainMenuButtonEvents", view);
                Child(Path(uiRoot, "BottomMenu/MainMenu/MainMenuButtonEvents"), "EventTime").AddComponent<UIEventTimeLabel>();
                Button(view.gameObject, "ButtonClose", () => view.Hide());
                Button(view.gameObject, "TabPlayerEvents", () => events.ShowPlayerEvents());
                Button(view.gameObject, "TabAllianceEvents", () => events.ShowAllianceEvents());
                Button(view.gameObject, "TabServerEvents", () => events.ShowServerEvents());
                Button(view.gameObject, "TabHistory", () => events.ShowHistory());

                events.EventTab = Child(view.gameObject, "EventTab");
                events.EventTab.AddComponent<UIWidget>();
                Child(events.EventTab, "EventTime").AddComponent<UIEventTimeLabel>();
                events.DocumentTable = Table(events.EventTab, "Document");
                events.TasksTable = Child(events.DocumentTable.gameObject, "Tasks").AddComponent<UITable>();
                events.RewardsPointsTable = Child(events.DocumentTable.gameObject, "PointRewards").AddComponent<UITable>();
                events.RewardsRanksTable = Child(events.DocumentTable.gameObject, "RankRewards").AddComponent<UITable>();
                Button(events.EventTab, "ButtonHighscore", () => events.ShowHighscoreCurrentEvent());
                Button(events.EventTab, "ButtonLastHighscore", () => events.ShowHighscoreLastEvent());
                Button(events.EventTab, "ButtonRankRewards", () => events.ShowHighscoreRewardsDetail());
                events.LastEventObject = Child(events.EventTab, "LastEvent");
                events.LastServerEventProgressbar = Child(Child(events.LastEventObject, "ServerProgress"), "Bar").AddComponent<UISprite>();
                events.JumpServerButton = Button(events.EventTab, "ButtonJumpServer", () => events.JumpToServerCenter());
                events.TaskRowPrefab = EngineLoop.Prefab(() => new GameObject("Task").AddComponent<UIEventTaskEntry>().gameObject);
                events.RewardsRanksRowPrefab = EngineLoop.Prefab(() => new GameObject("Reward").AddComponent<UIEventRewardEntry>().gameObject);
                events.RewardsPointsRowPrefab = EngineLoop.Prefab(() =>
                {
                    var row = new GameObject("PointReward").AddComponent<UIPointRewardEntry>();
                    row.RewardPrefab = events.RewardsRanksRowPrefab;
                    return row.gameObject;
                });

                events.HistoryTab = Child(view.gameObject, "HistoryTab");
                events.HistoryTab.AddComponent<UIWidget>();
                events.HistoryTab.SetActive(false);
                var history = events.HistoryTab.AddComponent<UIEventHistory>();
                history.HistoryTable = Table(events.HistoryTab, "HistoryTable");
                history.HistoryEntryPrefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("PastEvent").AddComponent<UIEventHistoryEntry>();
                    entry.HighscorePrefabPlayer = HighscoreRow<UIHighscoreEntry>("ShowMemberDetail");
                    entry.HighscorePrefabAlliance = HighscoreRow<UIHighscoreEntryAlliance>("ShowAllianceDetail");
                    Button(entry.gameObject, "ButtonHighscore", null).onClick.Add(new EventDelegate(entry, "ShowHighscore"));
                    return entry.gameObject;
                });

                var detail = View(uiRoot, "EventRewardsDetail");
                Button(detail.gameObject, "ButtonClose", () => detail.Hide());
                events.DetailView = detail;
                events.DetailTable = Table(detail.gameObject, "DetailTable");
                events.DetailRewardPrefab = events.RewardsRanksRowPrefab;
                events.DetailHeaderPrefab = EngineLoop.Prefab(() =>
                {
                    var header = new GameObject("Ranks");
                    Child(header, "Label").AddComponent<UILabel>();
                    return header;
                });

                var highscore = View(uiRoot, "EventHighscoreView").gameObject.AddComponent<UIEventHighscore>();
                Button(highscore.gameObject, "ButtonClose", () => highscore.GetComponent<UIView>().Hide());
                highscore.HighscoreTable = Table(highscore.gameObject, "HighscoreTable");
                highscore.HighscorePrefabSingle = HighscoreRow<UIHighscoreEntry>("ShowMemberDetail");
                highscore.HighscorePrefabAlliance = HighscoreRow<UIHighscoreEntryAlliance>("ShowAllianceDetail");
            }

            public static void Highscores(GameObject uiRoot)
            {
                var menu = Path(uiRoot, "BottomMenu/MainMenu");
                var view = View(uiRoot, "HighscoreView");
                Jump(menu, "MainMenuButtonHighscore", view);
                var highscores = view.gameObject.AddComponent<UIHighscoreView>();
                highscores.TabGroup = Child(view.gameObject, "Tabs").AddComponent<UITabGroup>();
                Button(view.gameObject, "ButtonClose", () => view.Hide());
                Button(view.gameObject, "TabAlliances", () => highscores.GetAllianceHighscore());
                Button(view.gameObject, "TabPlayers", () => highscores.GetPlayerHighscore());
                Button(view.gameObject, "TabOwn", () => highscores.GetOwnHighscore());
                Button(view.gameObject, "TabRegional", () => highscores.GetRegionalHighscore());
                Child(view.transform.Find("TabRegional").gameObject, "Label").AddComponent<UILabel>().gameObject.AddComponent<UIRegionalHighscoreLabel>();
                Button(view.gameObject, "ButtonSeasonInfo", () => highscores.ShowSeasonInfo());
                highscores.Table = Table(view.gameObject, "Table");
                highscores.HighscorePanel = highscores.Table.transform.parent.GetComponent<UIPanel>();
                highscores.PlayerEntryPrefab = HighscoreRow<UIHighscoreEntry>("ShowMemberDetail");
                highscores.AllianceEntryPrefab = HighscoreRow<UIHighscoreEntryAlliance>("ShowAllianceDetail");

                var wantedView = View(uiRoot, "MostWanted");
                Jump(menu, "MainMenuButtonMostWanted", wantedView);
                var wanted = wantedView.gameObject.AddComponent<UIMostWanted>();
                wanted.Watcher = Child(wantedView.gameObject, "Loading").AddComponent<UIWatchRequest>();
                Button(wantedView.gameObject, "ButtonClose", () => wantedView.Hide());
                wanted.TabGlobal = Button(wantedView.gameObject, "TabGlobal", () => wanted.ShowGlobal()).gameObject.AddComponent<UITabButton>();
                wanted.TabUser = Button(wantedView.gameObject, "TabNear", () => wanted.ShowNear()).gameObject.AddComponent<UITabButton>();
                wanted.Table = Table(wantedView.gameObject, "Table");
                wanted.Prefab = EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Wanted").AddComponent<UIMostWantedEntry>();
                    entry.OverwriterRankColors = new[] { Color.white };
                    Button(entry.gameObject, "ButtonJump", null).onClick.Add(new EventDelegate(entry, "JumpToCoords"));
                    return entry.gameObject;
                });
            }

            public static void Titles(GameObject uiRoot)
            {
                var go = Child(uiRoot, "AssignTitlesView");
                go.AddComponent<UITweenGroup>();
                var titles = go.AddComponent<UIAssignTitlesView>();
                go.SetActive(false);
                Button(go, "ButtonClose", () => titles.Hide());
                titles.Table = Table(go, "Table");
                titles.ScrollView = titles.Table.transform.parent.GetComponent<UIScrollView>();
                titles.EntryPrefab = EngineLoop.Prefab(() => TitleRow(null, "Title"));
                titles.TitlePositive = TitleRow(go, "TitlePositive").GetComponent<UITitleListEntry>();
                titles.TitleNegative = TitleRow(go, "TitleNegative").GetComponent<UITitleListEntry>();
            }

            public static void Polls(GameObject uiRoot)
            {
                var view = View(uiRoot, "PollView");
                Button(Path(uiRoot, "BottomMenu/MainMenu"), "MainMenuButtonPolls", () => UIViewManager.Instance.ShowPolls());
                var polls = view.gameObject.AddComponent<UIPollListView>();
                Button(view.gameObject, "ButtonClose", () => view.Hide());
                Button(view.gameObject, "ButtonPrevious", () => polls.PrevPoll());
                Button(view.gameObject, "ButtonNext", () => polls.NextPoll());
                polls.VoteButton = Button(view.gameObject, "ButtonVote", () => polls.OnVoteClicked()).gameObject;
                polls.Grid = Child(view.gameObject, "Options").AddComponent<UIGrid>();
                polls.OptionPrefab = EngineLoop.Prefab(() =>
                {
                    var option = new GameObject("Option").AddComponent<UIPollOption>();
                    option.gameObject.AddComponent<UIButton>();
                    return option.gameObject;
                });
            }

            static GameObject TitleRow(GameObject parent, string name)
            {
                var entry = (parent != null ? Child(parent, name) : new GameObject(name)).AddComponent<UITitleListEntry>();
                entry.AssignButton = Button(entry.gameObject, "ButtonAssign", null).gameObject;
                entry.AssignButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(entry, "OnAssignButtonPressed"));
                return entry.gameObject;
            }

            static GameObject HighscoreRow<T>(string onClick) where T : UIHighscoreEntry
            {
                return EngineLoop.Prefab(() =>
                {
                    var entry = new GameObject("Rank").AddComponent<T>();
                    entry.gameObject.AddComponent<UILabelWithIcons>();
                    entry.OverwriterRankColors = new[] { Color.white };
                    entry.OverwriteRankSpriteNames = new[] { "" };
                    entry.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(entry, onClick));
                    return entry.gameObject;
                });
            }

            static void Jump(GameObject menu, string name, UIView target)
            {
                var jump = Child(menu, name).AddComponent<UIJumpToView>();
                jump.TargetView = target;
                jump.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(jump, "JumpTo"));
            }

            static GameObject RewardRow()
            {
                var row = new GameObject("Reward");
                row.AddComponent<UISprite>();
                Child(row, "Name").AddComponent<UILabel>();
                Child(row, "Icon").AddComponent<UISprite>();
                return row;
            }

            static UIView View(GameObject uiRoot, string name)
            {
                var go = Child(uiRoot, name);
                go.AddComponent<UITweenGroup>();
                var view = go.AddComponent<UIView>();
                go.SetActive(false);
                return view;
            }

            static UITable Table(GameObject parent, string name)
            {
                var scroll = Child(parent, "Scroll");
                scroll.AddComponent<UIPanel>();
                scroll.AddComponent<UIScrollView>();
                return Child(scroll, name).AddComponent<UITable>();
            }

            static UIButton Button(GameObject parent, string name, EventDelegate.Callback onClick)
            {
                var button = Child(parent, name).AddComponent<UIButton>();
                if (onClick != null) button.onClick.Add(new EventDelegate(onClick));
                return button;
            }

            static GameObject Path(GameObject parent, string path)
            {
                foreach (string name in path.Split('/'))
                {
                    var found = parent.transform.Find(name);
                    parent = found != null ? found.gameObject : Child(parent, name);
                }
                return parent;
            }

            static GameObject Child(GameObject parent, string name)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent.transform, false);
                return go;
            }
        }
    }
}
