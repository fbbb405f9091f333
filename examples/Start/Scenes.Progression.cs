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
