/*
 * Drives the base screen end to end in the engine test loop. Each test starts a game on a
 * TestHost, feeds server events through the host's fake server, taps UI objects by name, then
 * checks labels, views and the requests the client sent back. Push wraps an event in the EVENT
 * envelope and waits for its effect to reach GameApi, and GiveResources, Build and AddTask use it
 * to seed state. Tap steps one frame after each tap so the next assertion sees the view it opened.
 * Request reads one field of a recorded client request as compact text.
 */
using System.Linq;
using CALTAVIA.Network.Objects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The EngineLoop collection keeps xUnit from running these tests in parallel with others in
    /// that collection. That matters because they all share Start.Player, GameApi.Instance and
    /// EngineLoop.DefaultDeltaTime.
    /// </summary>
    [Collection("EngineLoop")]
    public class BaseTests
    {
        /// <summary>
        /// Hands TestHost.Run a predicate so the engine can run until the named object exists. The
        /// wait's result is discarded, so an object that never appears comes back as null and the
        /// caller's next member access fails instead.
        /// </summary>
        static GameObject Find(string name)
        {
            TestHost.Run(() => Start.Player.Find(name) != null);
            return Start.Player.Find(name);
        }

        /// <summary>
        /// Looks once, without running any frames, so it reflects the state left by the previous
        /// Tap or Push.
        /// </summary>
        static bool Shown(string name)
        {
            return Start.Player.Find(name) != null;
        }

        /// <summary>
        /// Uses Find, so it waits for the target first. The assertion message carries the name, so
        /// a failed tap reports which object was missing or refused.
        /// </summary>
        static void Tap(string name)
        {
            Assert.True(UICamera.Tap(Find(name)), "tap " + name);
            // One frame lets the tapped control open its view or change state before the caller
            // inspects it.
            EngineLoop.Step();
        }

        /// <summary>
        /// Sends one server event and blocks until the client has absorbed it. The key is quoted
        /// into the envelope, but data is spliced in raw, so it must already be valid JSON.
        /// </summary>
        static void Push(TestHost host, string key, string data, System.Func<bool> arrived)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
            // The event key is the assertion message, so a predicate that never holds names the
            // event that did not land.
            Assert.True(TestHost.Run(arrived), key);
            // Two extra frames let UI that reacts to the GameApi change refresh before the caller
            // reads labels.
            EngineLoop.Run(2);
        }

        /// <summary>
        /// Sets TYPE_1 through TYPE_4 to the same amount, stamped with the current server time.
        /// </summary>
        static void GiveResources(TestHost host, int amount)
        {
            // The predicate reads the loop variable during the same iteration, because Push
            // evaluates it before returning. For i = 1, 2 and 3, "i < 4" makes it true at once.
            // Only the fourth push waits, until ResourceType4 equals the amount (for example
            // 5000).
            for (int i = 1; i <= 4; i++)
                Push(host, "ResourceChange", "{\"UserId\":1,\"Resource\":\"TYPE_" + i + "\",\"NewValue\":" + amount + ",\"Timestamp\":" + GameApi.Instance.GetServerTime() + "}", () => GameApi.Instance.ResourceType4.Value == amount || i < 4);
        }

        /// <summary>
        /// The client's building dictionary gaining the id marks the event as handled. Level can be
        /// 0, as for the building placed right after a construct request.
        /// </summary>
        static void Build(TestHost host, long id, string type, int slot, int level)
        {
            Push(host, "BuildingCreated", "{\"Id\":" + id + ",\"Type\":\"" + type + "\",\"Slot\":" + slot + ",\"Level\":" + level + "}", () => GameApi.Instance.Buildings.ContainsKey(id));
        }

        /// <summary>
        /// The task starts at the current server time and ends seconds later. Parameters is spliced
        /// in raw as the JSON Params array, for example "[7,1]" for building 7 going to level 1.
        /// </summary>
        static void AddTask(TestHost host, long id, string type, string parameters, int seconds)
        {
            long now = GameApi.Instance.GetServerTime();
            // The 1000L multiplier keeps the millisecond sum in long arithmetic. For example, 3600
            // s adds 3,600,000 to the start time.
            Push(host, "TaskAdded", "{\"Id\":" + id + ",\"Type\":\"" + type + "\",\"Start\":" + now + ",\"End\":" + (now + seconds * 1000L) + ",\"Params\":" + parameters + "}", () => GameApi.Instance.Tasks.ContainsKey(id));
        }

        /// <summary>
        /// Searches only the currently active view with that name and takes the first child label
        /// whose name matches exactly. A missing view or label throws instead of returning null.
        /// </summary>
        static string Text(string view, string label)
        {
            return UIView.ActiveViewForName(view).GetComponentsInChildren<UILabel>().First(l => l.name == label).text;
        }

        /// <summary>
        /// Inherits Find's wait, so a component on an object that never appears fails with a null
        /// dereference.
        /// </summary>
        static T Component<T>(string name) where T : Component
        {
            return Find(name).GetComponent<T>();
        }

        // A field of the count-th request of that action, waiting for that request to arrive.
        static string Request(TestHost host, string action, string field, int count = 1)
        {
            Assert.True(TestHost.Run(() => host.Server.Requests(action).Length >= count), action);
            // The index is 1-based. Compact formatting plus trimming quotes makes string and
            // number fields compare alike: buildingId 7 gives "7", true gives "true", and an
            // object such as units gives "{\"melee_2\":10}". A field absent from the request
            // yields null.
            return host.Server.Requests(action)[count - 1][field]?.ToString(Newtonsoft.Json.Formatting.None).Trim('"');
        }

        /// <summary>
        /// Seeds 5000 of each resource, a farm in slot 9 and a protection building, then checks the
        /// action menu, the info and resource screens, and a round trip to the world map.
        /// </summary>
        [Fact]
        public void TheBaseShowsBuildingsResourcesAndActionsAndSwitchesToTheWorldMap()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);
                Build(host, 8, "resource_type1", 9, 1);
                Build(host, 9, "resource_protection", 2, 1);
                // Waits because the resource bar label refreshes after the push. The value is
                // shown with a thousands separator.
                Assert.True(TestHost.Run(() => Component<UILabel>("TYPE_1").text == "5,000"));

                Tap("resource_type1");
                // Checks the action buttons in grid order: info, then upgrade, then destroy.
                Assert.Equal(new[] { "ButtonInfo(Clone)", "ButtonUpgrade(Clone)", "ButtonDestroy(Clone)" }, GameObject.Find("UI Root/BaseView/ActionOptions").GetComponent<UIActionOptions>().Grid.GetChildList().Select(t => t.name));
                // The floating name and level label of the selected building comes from the pooled
                // labels under the UILabelPool tag.
                var label = GameObject.FindGameObjectWithTag("UILabelPool").GetComponentInChildren<UIBaseBuildingLabel>();
                Assert.Equal("Farm", label.Label.text);
                Assert.Equal("1", label.LabelLevel.text);
                Tap("ButtonInfo(Clone)");
                Assert.Equal("[688816] + 300[-]", Text("BuildingInfo", "LabelPerHour"));
                // A power change is mirrored in the header label with a thousands separator.
                Push(host, "PowerChange", "{\"UserId\":1,\"NewValue\":1234,\"OldValue\":0}", () => GameApi.Instance.Power == 1234);
                Assert.Equal("1,234", Component<UILabel>("PlayerPower").text);

                Tap("ButtonResources");
                var row = UIView.ActiveViewForName("ResourceDetails").transform.Find("TYPE_1");
                // One row per resource. With 5000 held, the protected bar shows the amount against
                // 2,000, which here holds beside the single protection building.
                Assert.Equal("5,000 / 5,000", row.Find("Capacity").GetComponent<UIResourceCapacityBar>().Label.text);
                Assert.Equal("5,000 / 2,000", row.Find("Protected").GetComponent<UIProtectedResourceBar>().Label.text);
                Assert.Equal("[688816] + 300[-]", row.Find("Rate").GetComponent<UILabel>().text);
                Assert.Equal("[688816]Full + 5,000[-]", row.Find("CapacityBuildings").GetComponent<UILabel>().text);

                Tap("MainMenuButtonSwitch");
                // Switching counts as done only when the world view flag is set and the base map
                // object is gone.
                Assert.True(TestHost.Run(() => UISwitchMapView.Instance.IsWorldView && GameObject.Find("BaseMap") == null));
                Assert.True(Shown("IconBase") && !Shown("IconWorldMap"));
                Tap("MainMenuButtonSwitch");
                // Switching back has to rebuild the base, so the farm object reappearing shows the
                // base map was restored.
                Assert.True(TestHost.Run(() => !UISwitchMapView.Instance.IsWorldView && Shown("resource_type1")));
            }
        }

        /// <summary>
        /// Builds from an empty slot through the building list and construct view, then plays the
        /// server's confirmation and task.
        /// </summary>
        [Fact]
        public void AFreeSlotBuildsTheChosenBuildingAndShowsItsTaskWithATimer()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);

                Tap("EmptySlot_1");
                Assert.Equal("Headquarters", Text("BuildingList", "LabelName"));
                Tap("ButtonBuild");
                // A new construction shows the target level as "01" out of 22.
                Assert.Equal("01/22", Text("BuildUpgrade", "LevelLabel"));
                Assert.Equal("Construct", Text("BuildUpgrade", "ViewTitle"));
                Tap("Button");
                Assert.True(TestHost.Run(() => host.Server.Requests("createBuilding").Length == 1));
                Assert.Equal("hq", (string)host.Server.Requests("createBuilding")[0]["buildingType"]);
                Assert.Equal(1, (int)host.Server.Requests("createBuilding")[0]["slotId"]);
                // The construct view closes as soon as the request is sent, before the server
                // confirms anything.
                Assert.Null(UIView.ActiveViewForName("BuildUpgrade"));

                // The server's answer creates building 7 at level 0 in slot 1 and adds a 60 s
                // upgrade task to level 1.
                Build(host, 7, "hq", 1, 0);
                AddTask(host, 3, "UpgradeBuilding", "[7,1]", 60);
                Assert.NotNull(Find("hq"));
                // The new building object is parented under the slot object it was placed on.
                Assert.Same(Find("EmptySlot_1").transform, Find("hq").transform.parent);
                Assert.True(TestHost.Run(() => UITaskList.Instance.TaskWidgets.ContainsKey(3)));
                var task = UITaskList.Instance.TaskWidgets[3];
                Assert.Equal("Construction Headquarters", task.TitleLabel.text);
                // The 60 s timer may read "59s…" or "1m", so the check holds however soon the
                // label is first read.
                Assert.True(TestHost.Run(() => task.TimeLeftLabel.text.StartsWith("59s") || task.TimeLeftLabel.text == "1m"), task.TimeLeftLabel.text);
            }
        }

        /// <summary>
        /// Opens an existing headquarters' info, checks the troop statistics and the level table,
        /// then goes on to the upgrade view.
        /// </summary>
        [Fact]
        public void ABuildingUpgradesFromItsInfoWithTheLevelTable()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);
                Build(host, 7, "hq", 1, 1);

                Tap("hq");
                Tap("ButtonInfo(Clone)");
                Assert.Equal("1/22", Text("BuildingInfo", "LevelLabel"));
                Push(host, "UnitChange", "{\"UserId\":1,\"Key\":\"melee_1\",\"NewValue\":5,\"OldValue\":0}", () => GameApi.Instance.Units.ContainsKey("melee_1"));
                Tap("ToggleUnits");
                Tap("ToggleUnitsDetail");
                // Turns each "Row(Clone)" sprite under the named object into its labels' texts
                // joined by spaces. A row with labels "Troops in total" and "5" becomes "Troops in
                // total 5", and a row of two empty labels becomes " ".
                System.Func<string, string[]> statistics = content => Find(content).GetComponentsInChildren<UISprite>().Where(r => r.name == "Row(Clone)").Select(r => string.Join(" ", r.GetComponentsInChildren<UILabel>().Select(l => l.text))).ToArray();
                // Only the first five rows are compared. The 5 melee_1 units pushed above show as
                // all in the base.
                Assert.Equal(new[] { "Troops in total 5", " ", "In the base 5", "On the road 0", "In the hospital 0" }, statistics("Units").Take(5));
                Assert.Equal(new[] { "Melee ", "Thug 5", " " }, statistics("UnitsDetail"));
                Tap("ButtonWorldAge");
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("LevelsTable") != null));
                var rows = Find("LevelsTable").GetComponentsInChildren<UISprite>().Where(r => r.name == "Row(Clone)").ToArray();
                Assert.Equal(4, rows.Length);
                // The first of the four level table rows has three labels.
                Assert.Equal(new[] { "1", "Level 7", "48 days" }, rows[0].GetComponentsInChildren<UILabel>().Select(l => l.text));
                Assert.Contains("Level 7", Start.Player.Screen());

                // From the level table, "Button" leads to the upgrade view, which shows the next
                // level (02) and per-level costs.
                Tap("Button");
                Assert.Equal("02/22", Text("BuildUpgrade", "LevelLabel"));
                Assert.Equal("Upgrade", Text("BuildUpgrade", "ViewTitle"));
                var levels = UIView.ActiveViewForName("BuildUpgrade").GetComponentsInChildren<UISpecialTableRow>();
                Assert.Equal(new[] { "500", "1,000", "1,500" }, levels.Select(r => r.Column1.text).Take(3));
                // Confirming sends upgradeBuilding with the building id, read back as "7".
                Tap("Button");
                Assert.Equal("7", Request(host, "upgradeBuilding", "buildingId"));
            }
        }

        /// <summary>
        /// Demolishes the farm: confirm, request, server task and removal. The removal must not
        /// raise an exception from the building's own per-frame work.
        /// </summary>
        [Fact]
        public void DemolishingSendsTheRemovalAndTheBuildingLeavesItsSlot()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Build(host, 8, "resource_type1", 9, 1);

                Tap("resource_type1");
                Tap("ButtonDestroy(Clone)");
                // The demolish view shows the duration and the power lost before anything is sent.
                Assert.Equal("30s", Text("DemolishView", "TimeLabel"));
                Assert.Equal("- 10", Text("DemolishView", "PowerLabel"));
                Tap("ButtonDestroy");
                Assert.Equal("8", Request(host, "removeBuilding", "buildingId"));
                // The demolish view closes once the request is sent.
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("DemolishView") == null));

                AddTask(host, 4, "DemolishBuilding", "[8]", 30);
                Assert.Equal("Demolition Farm", UITaskList.Instance.TaskWidgets[4].TitleLabel.text);
                // Frames longer than the building's 0.2 s tick, so the tick is due in the frame that removes it.
                var exceptions = new System.Collections.Generic.List<string>();
                Application.logMessageReceived += (condition, stack, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
                float frame = EngineLoop.DefaultDeltaTime;
                // The frame length is raised to 0.3 s and restored in finally. A failing Push
                // therefore does not leave later tests in the collection running with long frames.
                EngineLoop.DefaultDeltaTime = 0.3f;
                try { Push(host, "BuildingRemoved", "{\"Id\":8}", () => !GameApi.Instance.Buildings.ContainsKey(8) && !Shown("resource_type1")); }
                finally { EngineLoop.DefaultDeltaTime = frame; }
                Assert.Empty(exceptions);
                // The slot must drop its reference to the removed building.
                Assert.Null(Find("EmptySlot_9").GetComponent<BaseBuildingSlot>().CurrentBuildingInstance);
            }
        }

        /// <summary>
        /// Starts a research from the lab's economy tree. The completion reward then updates the
        /// same entry components that were already on screen.
        /// </summary>
        [Fact]
        public void AResearchStartsFromTheTreeAndItsLevelRisesWhenItCompletes()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);
                Build(host, 10, "research_lab", 50, 1);

                Tap("research_lab");
                Tap("ButtonResearch(Clone)");
                Tap("ButtonECONOMY");
                // The economy tree fills after the tab switch, so this waits up to the longer
                // budget of 200 for exactly two entries.
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("Research").GetComponentsInChildren<UIResearchEntry>().Length == 2, 200));
                var entries = UIView.ActiveViewForName("Research").GetComponentsInChildren<UIResearchEntry>();
                Assert.Equal(new[] { "resource_rate", "spying" }, entries.Select(e => e.ResearchKey));
                Assert.Equal("00/03", entries[0].LevelLabel.text);
                Tap("ButtonDetails");
                Assert.Equal("Resource Production", Text("Details", "NameLabel"));
                Assert.Equal("+ 5%", Text("Details", "EffectNext"));
                Tap("ButtonUpgrade");
                Assert.Equal("01/03", Text("ResearchUpgrade", "LevelLabel"));
                Tap("Button");
                // Confirming the research upgrade sends startResearch with the research key.
                Assert.Equal("resource_rate", Request(host, "startResearch", "key"));

                AddTask(host, 5, "Research", "[\"resource_rate\"]", 120);
                Assert.Equal("Research Resource Production", UITaskList.Instance.TaskWidgets[5].TitleLabel.text);
                // A ResearchComplete reward whose Args are [key, level] records the research. The
                // entries captured before are checked again, which shows they are updated in place
                // rather than rebuilt.
                Push(host, "RewardsReceived", "{\"Type\":\"ResearchComplete\",\"Args\":[\"resource_rate\",1],\"Rewards\":[]}", () => GameApi.Instance.Research.ContainsKey("resource_rate"));
                Assert.Equal("01/03", entries[0].LevelLabel.text);
                Assert.Equal("01/03", Text("Details", "LevelLabel"));
                Assert.True(entries[0].UnlockedObject.activeSelf);
                // Only the completed research's unlocked marker turns on; spying stays locked.
                Assert.False(entries[1].UnlockedObject.activeSelf);
            }
        }

        /// <summary>
        /// Covers the recruitment screen for a locked unit and an unlocked one, then a running hire
        /// task, dismissing and the buy soldiers action.
        /// </summary>
        [Fact]
        public void UnitsAreRecruitedDismissedAndBought()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);
                Build(host, 11, "unit_factory", 3, 1);

                Tap("unit_factory");
                Tap("ButtonRecruit(Clone)");
                Assert.Equal("Thug", Component<UIUnitGridEntry>("melee_1").LabelTitle.text);
                Assert.Equal("Locked", Component<UIUnitGridEntry>("melee_2").LabelCount.text);
                Tap("Buttonmelee_2");
                // A locked unit shows its locked text in place of the recruit button, and no time
                // or instant price labels.
                Assert.True(TestHost.Run(() => Shown("UnitLockedText") && !Shown("ButtonRecruit")));
                Assert.DoesNotContain(UIView.ActiveViewForName("UnitsRecruitment").GetComponentsInChildren<UILabel>(), l => l.name == "TimeLabel" || l.name == "InstantRecruitPriceLabel");
                // The back command goes through the player with the host's server and closes the
                // recruitment view.
                Start.Player.Execute("back", host.Server);
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("UnitsRecruitment") == null));
                Tap("Buttonmelee_1");
                Assert.Equal("Thug", Text("UnitsRecruitment", "UnitName"));
                Assert.False(Shown("UnitLockedText"));
                // Each cost row shows the stock against the cost, here 5,000 held against 20
                // needed.
                Assert.Equal("5,000 / 20 ", Component<UIRequirementWidget>("CostTYPE_1").ModifierLabel.text);
                Assert.Equal("+ 5 %", Find("Bonuses").GetComponentsInChildren<UILabel>().First(l => l.name == "Value").text);
                Tap("ButtonRecruit");
                Assert.Equal("melee_1", Request(host, "hireUnits", "unitKey"));
                // With no amount chosen, the hire request carries count 1.
                Assert.Equal("1", Request(host, "hireUnits", "unitCount"));

                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("UnitsRecruitment") == null));

                AddTask(host, 6, "HireUnits", "[\"melee_1\",1]", 10);
                Tap("Buttonmelee_1");
                // While the hire task runs, reopening the unit shows the task widget in place of
                // the recruit button.
                Assert.True(TestHost.Run(() => !Shown("ButtonRecruit") && Shown("TaskWidget"), 200));
                Push(host, "UnitChange", "{\"UserId\":1,\"Key\":\"melee_1\",\"NewValue\":5,\"OldValue\":0}", () => GameApi.Instance.Units.ContainsKey("melee_1"));
                Assert.Equal("5", Component<UIUnitGridEntry>("melee_1").LabelCount.text);
                Tap("ButtonAmountDismiss");
                Tap("Numpad2");
                Tap("NumpadOk");
                // Dismissing 2 units entered on the numpad shows a power loss of 40.
                Assert.Equal("-40", Text("UnitsRecruitment", "DismissPower"));
                Tap("ButtonDismiss");
                Assert.Equal("melee_1", Request(host, "fireUnits", "unitKey"));
                Assert.Equal("2", Request(host, "fireUnits", "unitCount"));

                Tap("ButtonBuySoldiers");
                Assert.True(TestHost.Run(() => host.Server.Requests("buySoldiers").Length == 1));
            }
        }

        /// <summary>
        /// Opening the hospital asks the server for injured units. The pushed answer fills the
        /// list, and healing sends the selected units.
        /// </summary>
        [Fact]
        public void InjuredUnitsAreListedAndHealed()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);
                Build(host, 12, "unit_recovery", 4, 1);

                Tap("unit_recovery");
                Tap("ButtonHospital(Clone)");
                Assert.True(TestHost.Run(() => host.Server.Requests("getInjuredUnits").Length == 1));
                Push(host, "InjuredUnits", "{\"Units\":{\"melee_2\":10},\"Recovering\":{}}", () => Shown("InjuredUnit(Clone)"));
                // Capacity counts the 10 injured against 200, and nothing is selected at first.
                Assert.Equal("10/200", Text("HospitalView", "CapacityLabel"));
                Assert.Equal("0/10", Text("HospitalView", "SelectedCountLabel"));
                Tap("ButtonSelectAll");
                Assert.Equal("10/10", Text("HospitalView", "SelectedCountLabel"));
                Tap("ButtonHeal");
                Assert.Equal("{\"melee_2\":10}", Request(host, "recoverUnits", "units"));
                // Null means the instantly field is absent from the request, not JSON false.
                Assert.Null(Request(host, "recoverUnits", "instantly"));

                AddTask(host, 7, "RecoverUnits", "[]", 60);
                // Once the recovery task exists, the heal button gives way to the task widget.
                Assert.True(TestHost.Run(() => !Shown("ButtonHeal") && Shown("TaskWidget"), 200));
            }
        }

        /// <summary>
        /// Speeds up a one-hour upgrade with an item, finishes the rest with the free instant
        /// action, then asks the alliance for help on a new task.
        /// </summary>
        [Fact]
        public void TasksAreSpedUpWithAnItemOrFinishedFreeAndHelpIsAsked()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Build(host, 7, "hq", 1, 1);
                AddTask(host, 3, "UpgradeBuilding", "[7,2]", 3600);
                var widget = UITaskList.Instance.TaskWidgets[3];

                Tap("ButtonSpeedup");
                // Opening the speed-up list links the inventory to the same task object GameApi
                // holds.
                Assert.Same(GameApi.Instance.Tasks[3], UIUserInventoryList.Instance.WatchedTask);
                UIUserInventoryList.Instance.InvokeUseItem(GameMetaData.FindItem("speedUp1h"));
                Assert.Equal("speedUp1h", Request(host, "speedupTask", "itemKey"));
                // 3,540,000 ms of speed-up on a 3,600,000 ms task leaves 60,000 ms. The timer then
                // reads under a minute, for example "59s", which is why it must start with "5".
                Push(host, "TaskUpdated", "{\"Id\":3,\"Speedup\":3540000}", () => GameApi.Instance.Tasks[3].Speedup > 0);
                Assert.True(TestHost.Run(() => Shown("ButtonInstant"), 200));
                Assert.True(widget.TimeLeftLabel.text.StartsWith("5"), widget.TimeLeftLabel.text);
                Tap("ButtonInstant");
                // The second speedupTask request, from the instant button, carries "free" as the
                // item key.
                Assert.Equal("free", Request(host, "speedupTask", "itemKey", 2));
                Push(host, "TaskRemoved", "{\"Id\":3}", () => !GameApi.Instance.Tasks.ContainsKey(3));
                // Unity's overloaded == makes a destroyed widget compare equal to null, so this
                // waits for the widget to be destroyed.
                Assert.True(TestHost.Run(() => widget == null));

                // Joining an alliance comes before the second task, and the help button on that
                // task then sends requestHelp with its id.
                Push(host, "AllianceJoined", "{\"Id\":2,\"Name\":\"Friends\",\"Role\":\"ASSISTANT\"}", () => GameApi.Instance.Alliance != null);
                AddTask(host, 8, "UpgradeBuilding", "[7,2]", 3600);
                Tap("ButtonHelp");
                Assert.Equal("8", Request(host, "requestHelp", "taskId"));
            }
        }

        /// <summary>
        /// Owned buildings are left out of a free slot's list. With no resources, only the paid
        /// instant build stays enabled, and it needs 100 credits.
        /// </summary>
        [Fact]
        public void TheBuildingListLeavesOutOwnedUniqueBuildingsAndMissingResourcesLeaveOnlyTheGoldBuild()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Build(host, 11, "unit_factory", 3, 1);

                Tap("EmptySlot_2");
                var offered = UIView.ActiveViewForName("BuildingList").GetComponentsInChildren<UIBuildingListEntry>().Select(e => e.BuildingType).ToArray();
                Assert.DoesNotContain("unit_factory", offered);
                Assert.Contains("unit_recovery", offered);

                Tap("ButtonBuild");
                Assert.False(Component<UIButton>("Button").isEnabled);
                Assert.True(Component<UIButton>("ButtonInstant").isEnabled);
                // The second requirement row's label starts with the marked-up zero held against
                // 100.
                Assert.StartsWith("[aa0000]0[-] / 100", UIView.ActiveViewForName("BuildUpgrade").GetComponentsInChildren<UIRequirementWidget>()[1].ModifierLabel.text);
                Tap("ButtonInstant");
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("ModalDialogView") != null));
                // Without credits, the instant build opens a modal dialog and sends nothing.
                Assert.Empty(host.Server.Requests("createBuilding"));

                Push(host, "ResourceChange", "{\"UserId\":1,\"Resource\":\"CREDITS\",\"NewValue\":100,\"Timestamp\":0}", () => GameApi.Instance.Credits == 100);
                Tap("EmptySlot_2");
                Tap("ButtonBuild");
                Tap("ButtonInstant");
                // After 100 credits arrive, the same path sends createBuilding with instantly set
                // to true.
                Assert.Equal("true", Request(host, "createBuilding", "instantly"));
            }
        }

        /// <summary>
        /// A farm at level 3 of 3 offers no upgrade buttons. An upgrade running on another building
        /// blocks demolishing both that building and this one.
        /// </summary>
        [Fact]
        public void AtTheLastLevelNoUpgradeIsOfferedAndARunningUpgradeBlocksDemolishing()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Build(host, 8, "resource_type1", 9, 3);
                Build(host, 9, "resource_type2", 10, 1);

                Tap("resource_type1");
                Tap("ButtonUpgrade(Clone)");
                Assert.Equal("03/03", Text("BuildUpgrade", "LevelLabel"));
                Assert.False(Shown("Button"));
                Assert.False(Shown("ButtonInstant"));

                // The upgrade task belongs to building 9, in slot 10.
                AddTask(host, 3, "UpgradeBuilding", "[9,2]", 600);
                Tap("resource_type2");
                Assert.True(TestHost.Run(() => !UIActionOptions.Instance.CurrentOptions.Contains(ActionOption.Destroy)));
                Tap("resource_type1");
                Tap("ButtonDestroy(Clone)");
                // The demolish view of building 8 opens, but its confirm button stays disabled
                // while building 9 upgrades.
                Assert.False(Component<UIButton>("ButtonDestroy").isEnabled);
            }
        }

        /// <summary>
        /// Simulates a finger drag across the base. A tap while the drag is still active selects
        /// nothing, and a tap after the touch ends selects normally.
        /// </summary>
        [Fact]
        public void DraggingPansTheBaseAndTheTouchThatEndsADragSelectsNothing()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Build(host, 8, "resource_type1", 9, 1);
                var camera = GameObject.Find("BaseCamera").transform;
                float x = camera.position.x;

                Input.touches = new[] { new Touch { position = new Vector2(400, 300), phase = TouchPhase.Began } };
                EngineLoop.Step();
                // Ten moves of -20 px take the touch from x = 400 to x = 200, one engine frame
                // each.
                for (int i = 1; i <= 10; i++)
                {
                    Input.touches = new[] { new Touch { position = new Vector2(400 - 20 * i, 300), deltaPosition = new Vector2(-20, 0), phase = TouchPhase.Moved } };
                    EngineLoop.Step();
                }
                // Dragging left moves the camera to a larger x.
                Assert.True(camera.position.x > x);
                Assert.True(CameraMovementController.DistanceEventTriggered);
                // The tap's return value is not checked. What matters is that no building becomes
                // selected during the drag.
                UICamera.Tap(Find("resource_type1"));
                Assert.Null(ClickableBaseBuilding.SelectedBuilding);

                // An empty touch array ends the drag after one frame, so the next tap selects the
                // farm.
                Input.touches = new Touch[0];
                EngineLoop.Step();
                Tap("resource_type1");
                Assert.Equal("resource_type1", ClickableBaseBuilding.SelectedBuilding.name);
            }
        }

        /// <summary>
        /// Traps need their research completed first. The recruit slider stops at 50, and holding
        /// 500 traps hides recruiting and enables dismissing.
        /// </summary>
        [Fact]
        public void TrapsStopAtTheirCapacityAndUnitsWithoutTroopsCannotBeDismissed()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);
                Build(host, 13, "trap_factory", 5, 1);
                Push(host, "RewardsReceived", "{\"Type\":\"ResearchComplete\",\"Args\":[\"anti_melee_1\",1],\"Rewards\":[]}", () => GameApi.Instance.Research.ContainsKey("anti_melee_1"));

                Tap("trap_factory");
                Tap("ButtonTraps(Clone)");
                Tap("Buttonanti_melee_1");
                // With no traps held, dismissing is disabled and no limit notice is shown.
                Assert.False(Component<UIButton>("ButtonDismiss").isEnabled);
                Assert.False(Shown("TrapLimit"));
                Assert.Equal(50, Component<UILabeledSlider>("RecruitSlider").MaxValue);

                Push(host, "UnitChange", "{\"UserId\":1,\"Key\":\"anti_melee_1\",\"NewValue\":500,\"OldValue\":0}", () => GameApi.Instance.Units.ContainsKey("anti_melee_1"));
                Assert.True(TestHost.Run(() => Shown("TrapLimitLabel") && !Shown("ButtonRecruit")));
                Assert.True(Component<UIButton>("ButtonDismiss").isEnabled);
            }
        }

        /// <summary>
        /// Units listed as recovering are left out of the hospital list. With the rest selected,
        /// the heal is instant and takes 0 s.
        /// </summary>
        [Fact]
        public void UnitsAlreadyRecoveringAreNotListedAndTheFirstTierHealsAtOnce()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GiveResources(host, 5000);
                Build(host, 12, "unit_recovery", 4, 1);

                Tap("unit_recovery");
                Tap("ButtonHospital(Clone)");
                // Of melee_1 x4 and melee_2 x3, all of melee_2 is recovering, so only melee_1
                // (Thug) is listed.
                Push(host, "InjuredUnits", "{\"Units\":{\"melee_1\":4,\"melee_2\":3},\"Recovering\":{\"melee_2\":3}}", () => Shown("InjuredUnit(Clone)"));
                Assert.Equal(new[] { "Thug" }, UIView.ActiveViewForName("HospitalView").GetComponentsInChildren<UIPassSoldierCountValue>().Select(e => e.NameLabel.text));
                // A new injured count makes the open hospital request the list again, for a second
                // getInjuredUnits.
                Push(host, "InjuredUnitsCount", "{\"NewValue\":7}", () => host.Server.Requests("getInjuredUnits").Length == 2);
                Tap("ButtonSelectAll");
                Assert.Equal("0s", Text("HospitalView", "RecoverTimeLabel"));
                Tap("ButtonHeal");
                Assert.Equal("true", Request(host, "recoverUnits", "instantly"));
            }
        }

        /// <summary>
        /// A detention from now to two hours on (7,200,000 ms) shows as a task widget, and speeding
        /// it up sends speedupDetention.
        /// </summary>
        [Fact]
        public void ADetainedHeroIsATaskThatItemsSpeedUp()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                long now = GameApi.Instance.GetServerTime();
                Push(host, "HeroDetained", "{\"Start\":" + now + ",\"End\":" + (now + 7200000) + "}", () => UITaskList.Instance.DetentionWidget != null);
                Assert.Equal("Hero detained", UITaskList.Instance.DetentionWidget.TitleLabel.text);

                Tap("ButtonSpeedup");
                // The inventory watches the detention rather than a task id, so the item goes to
                // the detention request.
                Assert.True(UIUserInventoryList.Instance.WatchDetention);
                UIUserInventoryList.Instance.InvokeUseItem(GameMetaData.FindItem("speedUp1h"));
                Assert.Equal("speedUp1h", Request(host, "speedupDetention", "itemKey"));
            }
        }
    }
}
