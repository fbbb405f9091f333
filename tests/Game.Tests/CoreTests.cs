/*
 * End-to-end tests that start the game in a TestHost and drive it with simulated taps, key presses
 * and server events pushed as JSON. They then assert on UI state and on GameApi results. Each test
 * owns its host in a using block, so the host is disposed when the test ends. host.StartGame
 * brings the game to its logged-in main view before any checks. Effects that take frames are
 * awaited with TestHost.Run, whose boolean result the tests assert.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs test classes in the same collection one after another, so no two tests share the
    /// engine loop or singletons such as UIViewManager.Instance at the same time.
    /// </summary>
    [Collection("EngineLoop")]
    public class CoreTests
    {
        /// <summary>
        /// Wraps an event payload in the envelope the client reads as a server event. The data is
        /// spliced in as raw JSON, so it must already be a valid JSON value, and the key is placed
        /// between quotes without escaping.
        /// </summary>
        static void Push(TestHost host, string key, string data)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        [Fact]
        public void AfterLoginTheBaseViewShowsAndTheSwitchButtonTogglesTheWorldMap()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                UISwitchMapView map = UISwitchMapView.Instance;
                // The world UI root is switched off some frames after start, so the test waits for
                // it instead of checking at once.
                Assert.True(TestHost.Run(() => !map.WorldUiRootObject.activeSelf));
                Assert.False(map.IsWorldView);
                Assert.True(map.BaseUiRootObject.activeInHierarchy);
                Assert.False(UIViewManager.Instance.ConnectionLostView.IsActive);

                GameObject button = GameObject.Find("UI Root/BottomMenu/MainMenu/MainMenuButtonSwitch");
                // IsWorldView and the active camera change as soon as the tap is handled. The base
                // UI root hides only after further frames, which is why the check below waits.
                Assert.True(UICamera.Tap(button));
                Assert.True(map.IsWorldView);
                Assert.Same(map.WorldCamera.GetComponent<Camera>(), map.ActiveCamera);
                Assert.True(TestHost.Run(() => !map.BaseUiRootObject.activeSelf));
                Assert.True(map.WorldUiRootObject.activeInHierarchy);
                // The base scene root, not only its UI, is switched off while the world map is
                // shown.
                Assert.False(map.BaseRootObject.activeSelf);

                // A second tap on the same button toggles back to the base view.
                Assert.True(UICamera.Tap(button));
                Assert.False(map.IsWorldView);
                Assert.True(TestHost.Run(() => !map.WorldUiRootObject.activeSelf));
                Assert.True(map.BaseUiRootObject.activeInHierarchy);
            }
        }

        [Fact]
        public void BackHidesTheTopmostViewAndWithNoViewLeftAsksToExit()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                UIViewManager views = UIViewManager.Instance;
                views.HeroView.Show();
                views.ShowModal("Title", "Text", false, null);
                views.ShowInventory();
                // Opening the inventory hides the hero view and the modal dialog, leaving the
                // inventory on top.
                Assert.True(TestHost.Run(() => !views.HeroView.gameObject.activeSelf && !views.ModalDialogView.gameObject.activeSelf));
                // Pressing and releasing Escape closes only the topmost view, the inventory.
                Input.Press(KeyCode.Escape);
                Input.Release(KeyCode.Escape);
                Assert.True(TestHost.Run(() => !views.InventoryView.gameObject.activeSelf));

                // The callback result starts as null, so Assert.False below fails unless the
                // dialog really reported false, and not merely when the callback never ran.
                bool? answer = null;
                views.ShowModal("Title", "Text", false, ok => answer = ok);
                Assert.Contains(views.ModalDialogView, UIView.ActiveViews);

                Input.Press(KeyCode.Escape);
                Input.Release(KeyCode.Escape);
                Assert.True(TestHost.Run(() => !views.ModalDialogView.gameObject.activeSelf));
                Assert.DoesNotContain(views.ModalDialogView, UIView.ActiveViews);
                Assert.False(answer);

                // With no view left open, Escape brings up the exit confirmation instead of
                // closing anything.
                Input.Press(KeyCode.Escape);
                Input.Release(KeyCode.Escape);
                Assert.True(TestHost.Run(() => views.ModalConfirmation.IsActive));
                Assert.Equal("EXIT GAME", views.ModalConfirmation.GetComponent<UIModalConfirmation>().TitleLabel.text);
            }
        }

        [Fact]
        public void ATweenGroupPlaysToItsEndStateAndReportsTheFinishOnce()
        {
            using (new TestHost())
            {
                UITweenGroup group = null;
                UIPanel panel = null;
                // The group, panel and tween are built inside EngineLoop.Build. The tween is
                // disabled so only the group starts it.
                EngineLoop.Build(() =>
                {
                    var go = new GameObject("Group");
                    panel = go.AddComponent<UIPanel>();
                    var tween = go.AddComponent<TweenAlpha>();
                    tween.from = 0f;
                    tween.duration = 0.5f;
                    tween.enabled = false;
                    group = go.AddComponent<UITweenGroup>();
                    group.Tweens = new UITweener[] { tween };
                });
                int started = 0, finished = 0;
                group.OnTweensStarted += () => started++;
                group.OnTweensFinished += () => finished++;

                group.Play();
                Assert.True(group.IsRunning);
                // Playing forward ends with EndState true and the panel fully opaque.
                Assert.True(TestHost.Run(() => group.TweenFinished));
                Assert.True(group.EndState);
                Assert.Equal(1f, panel.alpha);
                // Thirty further frames prove the started and finished events each fire once per
                // play, not once per frame.
                EngineLoop.Run(30);
                Assert.Equal(1, started);
                Assert.Equal(1, finished);

                // Toggle plays the tween back to alpha 0, and the finished count rises to 2.
                group.Toggle();
                Assert.True(TestHost.Run(() => group.TweenFinished));
                Assert.False(group.EndState);
                Assert.Equal(0f, panel.alpha);
                Assert.Equal(2, finished);
            }
        }

        [Fact]
        public void RequirementsAreCheckedAgainstResourcesAndBuildingsAndMissingOnesArePricedInCredits()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GameApi api = GameApi.Instance;
                Push(host, "ResourceChange", "{\"UserId\":1,\"Resource\":\"TYPE_1\",\"NewValue\":500,\"Timestamp\":" + api.GetServerTime() + "}");
                Push(host, "BuildingCreated", "{\"Id\":1,\"Type\":\"hq\",\"Level\":2,\"Slot\":1}");
                // Waits for both pushed events to be applied. Its result is not asserted because
                // the next two lines check the same state.
                TestHost.Run(() => api.Buildings.Count == 1 && api.ResourceSnapshot.Type1.Value == 500);
                Assert.Single(api.Buildings);
                Assert.Equal(500, api.ResourceSnapshot.Type1.Value);

                RequirementResult enough = api.CheckRequirement(new BuildRequirements { Type = BuildRequirementType.RESOURCE, Key = "TYPE_1", Count = 300 });
                Assert.True(enough.Passed);
                Assert.Equal(500, enough.Have);
                // Worked case: 3000 required, 500 held, so 2500 are missing.
                RequirementResult short1 = api.CheckRequirement(new BuildRequirements { Type = BuildRequirementType.RESOURCE, Key = "TYPE_1", Count = 3000 });
                Assert.False(short1.Passed);
                Assert.Equal(2500, short1.Missing);
                Assert.True(api.CheckRequirement(new BuildRequirements { Type = BuildRequirementType.BUILDING_LEVEL, Key = "hq", Count = 2 }).Passed);
                // The hq is at level 2, so asking for level 3 leaves one level missing.
                RequirementResult level = api.CheckRequirement(new BuildRequirements { Type = BuildRequirementType.BUILDING_LEVEL, Key = "hq", Count = 3 });
                Assert.Equal(1, level.Missing);
                RequirementResult helmet = api.CheckRequirement(new BuildRequirements { Type = BuildRequirementType.RESOURCE, Key = "final_upgrade", Count = 1 });

                // TYPE_1 comes in packages of 1000 for 20 credits: two, then one more for the rest.
                Assert.Equal(60, api.GetCreditsForCost(short1));
                Assert.Equal(200, api.GetCreditsForCost(helmet));
                // A missing building level is priced at 0 credits, so it adds nothing to the total
                // below (60 + 200 + 0 = 260).
                Assert.Equal(0, api.GetCreditsForCost(level));
                Assert.Equal(260, api.GetCreditsForCosts(short1, helmet, level));

                // Speed-ups of 1 h for 60 and 1 min for 5: 7500 s = 2 h + 5 min; a rest shorter
                // than a minute costs one minute.
                Assert.Equal(145, api.GetCreditsForSeconds(7500));
                // 30 s is under a minute and is charged as one full minute: 5 credits.
                Assert.Equal(5, api.GetCreditsForSeconds(30));
                // Zero seconds cost nothing.
                Assert.Equal(0, api.GetCreditsForSeconds(0));
            }
        }

        [Fact]
        public void ModifiersSumBuildingResearchAndBoostsUntilTheBoostIsRemoved()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                GameApi api = GameApi.Instance;
                long now = api.GetServerTime();
                Push(host, "BuildingCreated", "{\"Id\":1,\"Type\":\"hq\",\"Level\":1,\"Slot\":1}");
                Push(host, "RewardsReceived", "{\"Type\":\"ResearchComplete\",\"Args\":[\"resource_rate\",1],\"Rewards\":[]}");
                // The boost runs from now until one hour later (3,600,000 ms), so it is in force
                // at the time `now` used below.
                Push(host, "BoostAdded", "{\"Id\":1,\"Key\":\"attackBoost_20\",\"Start\":" + now + ",\"End\":" + (now + 3600000) + "}");
                Assert.True(TestHost.Run(() => api.Buildings.Count == 1 && api.Research.Count == 1 && api.Boosts.Count() == 1));

                var components = new double[6];
                // The six-slot array receives the parts of the total: 10 in the first slot and 5
                // in the second, summing to the 15 returned.
                Assert.Equal(15, api.Modifiers.GetModifier(ModifierType.power, now, components));
                Assert.Equal(new double[] { 10, 5, 0, 0, 0, 0 }, components);
                Assert.Equal(20, api.Modifiers.GetModifier(ModifierType.unitAttackBonus, now));

                Push(host, "BoostRemoved", "{\"Id\":1}");
                Assert.True(TestHost.Run(() => !api.Boosts.Any()));
                // At the same instant `now`, the bonus is 0 once the boost is removed, so removal
                // alone ends it, not expiry.
                Assert.Equal(0, api.Modifiers.GetModifier(ModifierType.unitAttackBonus, now));
            }
        }

        [Fact]
        public void TroopProgressRunsOnFromTheLaterOfStartAndTheLastSnapshot()
        {
            // The expected values fit progress that runs linearly from the snapshot value,
            // starting at the later of start and snapshot time, up to 1 at the end time. Here: 0.4
            // + 0.6 × (75 − 50) / (100 − 50) = 0.7. Next: 20 is later than 10, so (60 − 20) / (120
            // − 20) = 0.4. Last: 150 / 100 = 1.5, showing the value is not capped at 1.
            Assert.Equal(0.7f, GameApi.GetTroopsProgress(0, 100, 50, 0.4, 75), 4);
            Assert.Equal(0.4f, GameApi.GetTroopsProgress(20, 120, 10, 0, 60), 4);
            Assert.Equal(1.5f, GameApi.GetTroopsProgress(0, 100, 0, 0, 150), 4);
        }

        [Fact]
        public void ADroppedConnectionReturnsToTheLoginSceneWhichLogsInAgain()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // Nullable, so the test can tell a reported logout (false) from no report at all.
                bool? status = null;
                GameApi.Instance.OnLoginStatus += loggedIn => status = loggedIn;
                bool lostShown = false;
                // The flag is OR-ed so a short appearance of the connection-lost view is
                // remembered even if the view is hidden again before the check.
                UIView.OnUIViewVisibilityChanged += (view, visible) => lostShown |= visible && view == UIViewManager.Instance.ConnectionLostView;

                Assert.True(UICamera.Tap(Start.Player.Find("MainMenuButtonSettings")));
                // The debug button is tapped inside Run because it may not exist yet right after
                // the settings menu opens.
                Assert.True(TestHost.Run(() => UICamera.Tap(Start.Player.Find("DebugReconnect"))));
                Assert.True(TestHost.Run(() => SceneManager.GetActiveScene().name == "LoadingScreenRelease"));
                Assert.False(status);
                Assert.True(lostShown);
                // Back in the loading scene, the game scene's view manager no longer exists.
                Assert.True(UIViewManager.Instance == null);

                // The second argument widens the wait for the automatic re-login. The game comes
                // back in the base view, not the world map.
                Assert.True(TestHost.Run(() => SceneManager.GetActiveScene().name == "GameMain" && status == true, 5000));
                Assert.False(UISwitchMapView.Instance.IsWorldView);
            }
        }
    }
}
