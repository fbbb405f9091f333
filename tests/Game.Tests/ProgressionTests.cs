/*
 * Drives the running game through its UI and a scripted server, one player feature per test. Each
 * test starts the game in its own TestHost. It pushes server events as JSON envelopes, taps NGUI
 * objects found by view and object name, and reads the requests the client sent back. TestHost.Run
 * steps the engine frame loop until a condition holds, so every check that depends on later frames
 * goes through Run. Checks that go straight to Assert rely on state that an earlier Run already
 * waited for.
 */
using System.Linq;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which the shared static engine loop and
    /// GameApi singleton need.
    /// </summary>
    [Collection("EngineLoop")]
    public class ProgressionTests
    {
        // The active object of that name inside the active view of that name.
        static GameObject Find(string view, string name)
        {
            // With no view the name is looked up from the player root directly, which reaches main
            // menu objects and whole views.
            if (view == null) return Start.Player.Find(name);
            var root = Start.Player.Find(view);
            // Returns null when the view itself is absent; otherwise it returns the first match in
            // the depth-first order that GetComponentsInChildren gives.
            return root == null ? null : root.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name);
        }

        static bool Tap(string view, string name)
        {
            var go = Find(view, name);
            // A missing object and a tap that UICamera refuses both report false, so callers can
            // assert on the result.
            if (go == null || !UICamera.Tap(go)) return false;
            // The condition is never true, so this always steps exactly three frames to let the UI
            // react to the tap; the result of Run is ignored.
            TestHost.Run(() => false, 3);
            return true;
        }

        // The first request of that action (with that parameter), waiting for it to arrive.
        static JObject Request(TestHost host, string action, string param = null)
        {
            JObject found = null;
            // Requests already received count too, so the first matching request is returned even
            // if it arrived before this call. With a parameter given, only requests whose Params
            // carry that key match, and Run fails the assertion with the action name when none
            // arrives in time.
            Assert.True(TestHost.Run(() => (found = host.Server.Received(action).FirstOrDefault(r => param == null || r["Params"][param] != null)) != null), "no request " + action);
            return found;
        }

        static void Push(TestHost host, string key, string data)
        {
            // Wraps data in an EVENT envelope by plain concatenation, so data must already be
            // valid JSON and the key must need no escaping.
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        static string Label(string view, string name)
        {
            var go = Find(view, name);
            // Null only when the object is missing; an object without a UILabel would throw here
            // instead.
            return go != null ? go.GetComponent<UILabel>().text : null;
        }

        const string Missions = "MissionOverview";
        const string Events = "EventOverview";

        static string Quests(params string[] statuses)
        {
            // Builds a quest package with one quest per given status, all on task 0 and all
            // lasting 60, which the mission entry shows as "Start (60 min)".
            return "{\"Type\":\"PlayerQuests\",\"Expires\":9999999999999,\"Quests\":[" + string.Join(",", statuses.Select(status =>
                "{\"Task\":0,\"Status\":\"" + status + "\",\"Rarity\":\"BASIC\",\"Duration\":60,\"Rewards\":[{\"Type\":\"RESOURCE\",\"Key\":\"TYPE_1\",\"Value\":100}]}")) + "]}";
        }

        [Fact]
        public void MissionIsStartedClaimedAndRefreshedWithAnItem()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // The package is pushed before the view opens, so the mission tab renders the
                // ready quest on first display.
                Push(host, "QuestPackage", Quests("READY"));
                Assert.True(Tap(null, "MainMenuButtonMission"));
                Assert.True(Tap(Missions, "TabMissions"));
                Assert.True(TestHost.Run(() => Label(Missions, "DurationLabel") == "Start (60 min)"));

                Assert.True(Tap(Missions, "ButtonMission"));
                // Starting a ready quest sends its package type and index, here the only quest at
                // index 0.
                JObject start = Request(host, "startQuest");
                Assert.Equal("PlayerQuests", (string)start["Params"]["type"]);
                Assert.Equal(0, (int)start["Params"]["index"]);
                // The status update names task 5 and COMPLETED, and the duration label switches to
                // the claim text.
                Push(host, "QuestStatusUpdate", "{\"Type\":\"PlayerQuests\",\"Index\":0,\"Expires\":9999999999999,\"Task\":5,\"Status\":\"COMPLETED\"}");
                Assert.True(TestHost.Run(() => Label(Missions, "DurationLabel") == "Completed: claim the reward"));

                Assert.True(Tap(Missions, "ButtonMission"));
                // The same button now claims instead of starting, because the quest status
                // changed.
                Assert.NotNull(Request(host, "claimQuest"));
                Push(host, "QuestComplete", "{\"Type\":\"PlayerQuests\",\"Index\":0,\"Expires\":9999999999999,\"Rewards\":{\"TYPE_1\":100}}");
                // Once the server confirms the claim, the mission button disappears from the
                // overview.
                Assert.True(TestHost.Run(() => Find(Missions, "ButtonMission") == null));

                // The item change must carry the current player's id so the inventory count for
                // the refresh item goes from 0 to 1.
                Push(host, "ItemChange", "{\"UserId\":" + GameApi.Instance.PlayerId + ",\"Key\":\"daily_quest_refresh\",\"NewValue\":1,\"OldValue\":0}");
                Assert.True(TestHost.Run(() => GameApi.Instance.GetInventoryItemCount("daily_quest_refresh") == 1));
                Assert.True(Tap(Missions, "ButtonRefreshMissions"));
                // Refreshing asks for confirmation in a modal first; only after confirming is
                // refreshQuests sent with the item to spend.
                Assert.True(Tap("ModalConfirmation", "ButtonConfirm"));
                Assert.Equal("daily_quest_refresh", (string)Request(host, "refreshQuests", "overrideItem")["Params"]["overrideItem"]);
                // The replacement package alters only the Expires value of the first one; the
                // label showing the start text again shows the new package was taken in.
                Push(host, "QuestPackage", Quests("READY").Replace("9999999999999", "9999999999998"));
                Assert.True(TestHost.Run(() => Label(Missions, "DurationLabel") == "Start (60 min)"));
            }
        }

        static string Details(string category, string rows)
        {
            // Builds a whole AchievementDetails event for one category, unlike Push, which wraps
            // only the data; the rows go into Buffer unchanged.
            return "{\"Type\":\"EVENT\",\"Key\":\"AchievementDetails\",\"Data\":{\"Category\":\"" + category + "\",\"SequenceId\":1,\"Buffer\":" + rows + "}}";
        }

        [Fact]
        public void AchievementIsClaimedAndTheSuggestionGuidesToTheMissions()
        {
            using (var host = new TestHost())
            {
                // Queued answers go out when the client asks for achievements, one per category at
                // start.
                host.Server.PushOnRequest("achievementGet", Details("completed", "[[7,\"count\",\"unit_factory\",1,100,0,0,0,0,10,5,\"buildings\"]]"));
                host.Server.PushOnRequest("achievementGet", Details("other", "[[8,\"completed\",\"\",3,0,100,0,0,0,0,0,\"other\"]]"));
                host.StartGame();
                // The main screen suggestion shows before any view is opened.
                Assert.True(TestHost.Run(() => Label(null, "QuestSuggestion") == "Complete 3 missions"));

                Assert.True(Tap(null, "MainMenuButtonMission"));
                Assert.Equal("Build 1 unit_factory", Find(Missions, "ButtonClaim").GetComponentInParent<UIAchievementEntry>().Title.text);
                // A second pair of answers is queued for the reload after the claim; the completed
                // category comes back empty.
                host.Server.PushOnRequest("achievementGet", Details("completed", "null"));
                host.Server.PushOnRequest("achievementGet", Details("other", "[[8,\"completed\",\"\",3,0,100,0,0,0,0,0,\"other\"]]"));
                Assert.True(Tap(Missions, "ButtonClaim"));
                Assert.Equal(7, (int)Request(host, "achievementClaim")["Params"]["achievementId"]);
                // After the claim, the entry's claim button is gone and a goto button remains.
                Assert.True(TestHost.Run(() => Find(Missions, "ButtonClaim") == null && Find(Missions, "ButtonGoto") != null));

                Assert.True(Tap(Missions, "ButtonClose"));
                Assert.True(TestHost.Run(() => Start.Player.Find(Missions) == null));
                // Tapping the suggestion reopens the overview on the missions tab instead of
                // achievements.
                Assert.True(Tap(null, "QuestSuggestion"));
                Assert.True(TestHost.Run(() => Find(Missions, "Missions") != null && Find(Missions, "Achievements") == null));
            }
        }

        [Fact]
        public void EventOverviewShowsTheRunningEventClaimsRewardsAndOpensItsHighscore()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                long now = GameApi.Instance.GetServerTime();
                // A status with one claimable id fills ClaimableEvents, and opening the events
                // view then claims it.
                Push(host, "GameEventStatus", "{\"Schedule\":[],\"Claim\":[4]}");
                Assert.True(TestHost.Run(() => GameApi.Instance.ClaimableEvents.Count == 1));
                Assert.True(Tap(null, "MainMenuButtonEvents"));
                // The claimed ids are sent as one string, here "4" for the single claimable event.
                Assert.Equal("4", (string)Request(host, "claimEventRewards")["Params"]["eventIds"]);
                Assert.Equal("player", (string)Request(host, "eventOverview")["Params"]["eventClass"]);
                // Event 5 runs around now, and event 4 ended before now, so 5 is current and 4 is
                // the last event.
                Push(host, "GameEventOverview", "{\"EventClass\":\"player\",\"Values\":["
                    + "{\"Id\":5,\"EventKey\":\"gathering\",\"Start\":" + (now - 3600000) + ",\"End\":" + (now + 3600000) + ",\"Points\":150,\"Position\":3},"
                    + "{\"Id\":4,\"EventKey\":\"gathering\",\"Start\":" + (now - 9600000) + ",\"End\":" + (now - 7200000) + ",\"Points\":600,\"Position\":2}]}");
                Assert.True(TestHost.Run(() => Label(Events, "EventCurrentPointsLabel") == "150 points"));
                Assert.Equal("Gathering", Label(Events, "EventTaskLabel"));
                // The last event's rank comes from its Position, 2.
                Assert.Equal("Rank 2", Label(Events, "LastEventRankLabel"));
                // The point reward entries read in child order; with 150 points the first is
                // reached and the second is not.
                Assert.Equal(new[] { "Reached", "Not reached yet" }, Start.Player.Find(Events).GetComponentsInChildren<UIPointRewardEntry>().Select(r => r.UnlockedLabel.text));

                Assert.True(Tap(Events, "ButtonHighscore"));
                // The highscore button asks for the running event, id 5.
                Assert.Equal(5, (long)Request(host, "eventHighscore")["Params"]["id"]);
                Push(host, "GameEventHighscore", "{\"Id\":5,\"Values\":[[9,\"Vito\",900,0,\"\"],[1,\"Player1\",150,0,\"\"]]}");
                // Highscore rows are named by rank, so "2" is the second row, holding Player1 with
                // 150 points.
                Assert.True(TestHost.Run(() => Find("EventHighscoreView", "2") != null));
                Assert.Equal("Player1", Find("EventHighscoreView", "2").GetComponent<UIHighscoreEntry>().NameLabel.text);
            }
        }

        [Fact]
        public void HighscoresShowTheRanksAndMostWantedTheBounties()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Assert.True(Tap(null, "MainMenuButtonHighscore"));
                // Opening highscores first asks for the alliance list.
                Assert.Equal("alliance", (string)Request(host, "getHighScore")["Params"]["type"]);
                Push(host, "HighscoreRealtime", "{\"Type\":\"alliance\",\"Region\":\"all\",\"Snapshot\":7,\"Records\":[{\"AllianceId\":3,\"AllianceName\":\"Corleone\",\"MemberCount\":12,\"Position\":1,\"LastPosition\":2,\"Power\":5000}]}");
                Assert.True(TestHost.Run(() => Find("HighscoreView", "1") != null));
                var alliance = Find("HighscoreView", "1").GetComponent<UIHighscoreEntryAlliance>();
                Assert.Equal("Corleone", alliance.AllianceLabel.text);
                // The member count 12 is shown over 100, and the 100 is not part of the message.
                Assert.Equal("12/100", alliance.AllianceMemberLabel.text);
                // The delta is last position minus position: 2 − 1 gives "+1".
                Assert.Equal("+1", alliance.DeltaLabel.text);

                Assert.True(Tap("HighscoreView", "TabOwn"));
                Assert.Null(Find("HighscoreView", "SeasonInfoLabel"));
                Assert.NotNull(Request(host, "getPersonalHighScore"));
                // The personal row is found under the name "42", the second value of the data row.
                Push(host, "HighscorePersonal", "{\"Region\":\"all\",\"Data\":[[1,42,900,\"Player1\",0,\"\"]]}");
                Assert.True(TestHost.Run(() => Find("HighscoreView", "42") != null));
                Assert.Equal("Player1", Find("HighscoreView", "42").GetComponent<UIHighscoreEntry>().NameLabel.text);

                // Requests sent before the tab switch are counted so the regional request can be
                // told apart from older ones.
                int before = host.Server.Received("getHighScore").Length;
                Assert.True(Tap("HighscoreView", "TabRegional"));
                JObject regional = null;
                Assert.True(TestHost.Run(() => (regional = host.Server.Received("getHighScore").Skip(before).FirstOrDefault(r => (string)r["Params"]["type"] == "player")) != null));
                Assert.Equal("de", (string)regional["Params"]["region"]);

                Assert.True(Tap(null, "MainMenuButtonMostWanted"));
                // The first most wanted request carries no coequal parameter.
                Assert.Null(Request(host, "getMostWantedList")["Params"]["coequal"]);
                Push(host, "MostWantedList", "{\"Coequal\":false,\"Entries\":[{\"Id\":9,\"Name\":\"Vito\",\"Portrait\":1,\"Power\":100,\"WantedPoints\":30,\"BountyTypeAll\":2500,\"X\":4,\"Y\":5}]}");
                Assert.True(TestHost.Run(() => Label("MostWanted", "CoordsLabel") == "X: 4 Y: 5"));
                Assert.Equal("1.", Label("MostWanted", "RankLabel"));
                // The bounty 2500 is shown with a thousands separator as "2,500".
                Assert.Equal("Bounty: 2,500", Label("MostWanted", "BountyLabel"));
            }
        }

        [Fact]
        public void TheDonAssignsATitleFromThePlayerMenu()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                long end = GameApi.Instance.GetServerTime() + 86400000;
                // TheDonId equal to the player's own id is what makes this player eligible to
                // assign titles.
                Push(host, "TitlesStatus", "{\"End\":" + end + ",\"TheDonId\":" + GameApi.Instance.PlayerId + "}");
                // Available holds indexes into Titles, so both titles can still be given, and
                // NumAssignable 2 shows as two left.
                Push(host, "TitlesUpdated", "{\"Id\":\"t1\",\"End\":" + end + ",\"Titles\":[\"tPos_consigliere\",\"tNeg_rat\"],\"NumAssigned\":0,\"NumAssignable\":2,\"Available\":[0,1],\"Assigned\":[]}");
                Assert.True(TestHost.Run(() => GameApi.Instance.IsEligibleForTitleAssignment));
                Assert.True(Tap(null, "MainMenuButtonHighscore"));
                Assert.True(Tap("HighscoreView", "TabPlayers"));
                Push(host, "HighscoreRealtime", "{\"Type\":\"player\",\"Region\":\"all\",\"Snapshot\":3,\"Records\":[{\"PlayerId\":9,\"PlayerName\":\"Vito\",\"Position\":1,\"Power\":700}]}");
                Assert.True(TestHost.Run(() => Find("HighscoreView", "1") != null));
                // Tapping the player's highscore row opens the interaction menu, which offers
                // title assignment to an eligible player.
                Assert.True(Tap("HighscoreView", "1"));
                Assert.True(TestHost.Run(() => Find("UserInteractionMenu", "AssignTitlesButton") != null));
                Assert.True(Tap("UserInteractionMenu", "AssignTitlesButton"));
                Assert.True(TestHost.Run(() => Label("AssignTitlesView", "RemainingLabel") == "Titles left to give: 2"));
                Assert.Equal(new[] { "Consigliere", "Rat" }, Start.Player.Find("AssignTitlesView").GetComponentsInChildren<UITitleListEntry>().Where(t => t.name.EndsWith("available_title")).Select(t => t.NameLabel.text));

                // Each available entry is its own object named with a suffix of "available_title";
                // this one holds the first title.
                Assert.True(Tap("1_01_available_title", "ButtonAssign"));
                JObject assign = Request(host, "assignTitle");
                // The assignment targets the tapped row's player id, 9, with the title's key.
                Assert.Equal(9, (long)assign["Params"]["playerId"]);
                Assert.Equal("tPos_consigliere", (string)assign["Params"]["key"]);
                // TitleAssigned for index 0 lowers the remaining count from 2 to 1 and shows that
                // title as the positive one.
                Push(host, "TitleAssigned", "{\"Id\":\"t1\",\"EligiblePlayerId\":" + GameApi.Instance.PlayerId + ",\"TitleIndex\":0,\"PlayerId\":9}");
                Assert.True(TestHost.Run(() => Label("AssignTitlesView", "RemainingLabel") == "Titles left to give: 1"));
                Assert.Equal("Consigliere", Label("TitlePositive", "NameLabel"));
                Assert.Equal(new[] { "Rat" }, Start.Player.Find("AssignTitlesView").GetComponentsInChildren<UITitleListEntry>().Where(t => t.name.EndsWith("available_title")).Select(t => t.NameLabel.text));
            }
        }

        static string Poll(long now, bool voted, int votesA)
        {
            // Poll 3 runs around the given time. The first option has votesA votes and the second
            // has one, so the percentages follow from votesA.
            return "{\"Id\":3,\"Title\":\"Best car\",\"Description\":\"Which car is the best?\",\"Start\":" + (now - 3600000) + ",\"End\":" + (now + 3600000)
                + ",\"DidVote\":" + (voted ? "true" : "false") + ",\"Options\":[{\"Label\":\"Sedan\",\"Votes\":" + votesA + "},{\"Label\":\"Coupe\",\"Votes\":1}],\"Rewards\":[]}";
        }

        [Fact]
        public void PollIsVotedOnAndShowsTheResult()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                long now = GameApi.Instance.GetServerTime();
                Push(host, "PollCurrent", "{\"Update\":false,\"Polls\":[" + Poll(now, false, 2) + "]}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Polls.Length == 1));
                Assert.True(Tap(null, "MainMenuButtonPolls"));
                Assert.Equal("Best car", Label("PollView", "PollTitle"));
                // Voting stays disabled until an option is chosen.
                Assert.False(Find("PollView", "ButtonVote").GetComponent<UIButton>().isEnabled);

                // The first option instantiated matches first, which is why the vote sends index
                // 0.
                Assert.True(Tap("PollView", "Option(Clone)"));
                Assert.True(Tap("PollView", "ButtonVote"));
                JObject vote = Request(host, "voteOnPoll");
                Assert.Equal(3, (long)vote["Params"]["pollId"]);
                Assert.Equal(0, (int)vote["Params"]["optionIndex"]);
                // The update marks the poll voted with 3 and 1 votes, so the percentages become
                // 3/4 = 75% and 1/4 = 25%.
                Push(host, "PollCurrent", "{\"Update\":true,\"Polls\":[" + Poll(now, true, 3) + "]}");
                Assert.True(TestHost.Run(() => Find("PollView", "VotedLabel") != null));
                Assert.Null(Find("PollView", "ButtonVote"));
                Assert.Equal(new[] { "75%", "25%" }, Start.Player.Find("PollView").GetComponentsInChildren<UIPollOption>().Select(o => o.PercentLabel.text));
            }
        }

        [Fact]
        public void StoryDialogShowsOnStoryProgressAndIsAcknowledgedOnTheServer()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // Story progress pve_1 opens the overlay dialog for story_1.
                Push(host, "StoryProgress", "{\"Id\":\"pve_1\"}");
                Assert.True(TestHost.Run(() => UIOverlay.Instance.IsShowing));
                Assert.Equal("A new face in town. Show the street what you can do.", UIOverlay.Instance.Dialog.Label.text);

                // The tap is made only once the speech bubble tween has reached its end state.
                Assert.True(TestHost.Run(() => UIOverlay.Instance.Dialog.TweenSpeechbubble.EndState));
                Assert.True(Tap("Overlay", "Dialog"));
                JObject acknowledge = Request(host, "acknowledgeDialog");
                Assert.Equal("story_1", (string)acknowledge["Params"]["key"]);
                Push(host, "DialogChanged", "{\"Key\":\"story_1\",\"Deleted\":false}");
                // The dialog only counts as acknowledged after the server's DialogChanged confirms
                // the key.
                Assert.True(TestHost.Run(() => !UIOverlay.Instance.IsShowing && GameApi.Instance.IsDialogAcknowledged("story_1")));
            }
        }

        [Fact]
        public void QuestUpdatesOfAReplacedPackageAreDroppedAndARunningMissionWaitsForItsTask()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "QuestPackage", Quests("READY"));
                Assert.True(Tap(null, "MainMenuButtonMission"));
                Assert.True(Tap(Missions, "TabMissions"));
                // This update's Expires differs from the package's, so the client drops it and the
                // quest does not complete.
                Push(host, "QuestStatusUpdate", "{\"Type\":\"PlayerQuests\",\"Index\":0,\"Expires\":1234,\"Task\":5,\"Status\":\"COMPLETED\"}");
                // A matching update sets RUNNING on task 5, but the running label needs the task
                // itself.
                Push(host, "QuestStatusUpdate", "{\"Type\":\"PlayerQuests\",\"Index\":0,\"Expires\":9999999999999,\"Task\":5,\"Status\":\"RUNNING\"}");
                long end = GameApi.Instance.GetServerTime() + 600000;
                Push(host, "TaskAdded", "{\"Id\":5,\"Type\":\"QuestPlayerQuests\",\"Start\":0,\"Speedup\":0,\"End\":" + end + ",\"Params\":[]}");
                // The label must start with "Running: " and also carry more, the time left from
                // task 5's end.
                Assert.True(TestHost.Run(() => Label(Missions, "DurationLabel").StartsWith("Running: ") && Label(Missions, "DurationLabel") != "Running: "));
                Assert.Equal(QuestStatusType.RUNNING, GameApi.Instance.PlayerQuests.Quests[0].Status);
                Assert.False(Find(Missions, "ButtonMission").GetComponent<UIButton>().isEnabled);
                // A running mission adds nothing to the menu badge; a completed one sets it to 1.
                Assert.Equal("", Label("MainMenuButtonMission", "Count"));

                Push(host, "QuestStatusUpdate", "{\"Type\":\"PlayerQuests\",\"Index\":0,\"Expires\":9999999999999,\"Task\":5,\"Status\":\"COMPLETED\"}");
                Assert.True(TestHost.Run(() => Label("MainMenuButtonMission", "Count") == "1"));
                Assert.True(Find(Missions, "ButtonMission").GetComponent<UIButton>().isEnabled);
            }
        }

        [Fact]
        public void MissionsAreFinishedAtOnceWithTheVipSkip()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // An active VIP period together with a higher VIP level is what gives a positive
                // time skip limit.
                Push(host, "VipActiveUpdated", "{\"NewValue\":" + (GameApi.Instance.GetServerTime() + 86400000) + ",\"OldValue\":0}");
                Push(host, "VipPointsUpdated", "{\"NewLevel\":6,\"OldLevel\":1,\"NewPoints\":0}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Modifiers.GetModifier(ModifierType.playerQuestTimeSkipLimit) > 0));
                Push(host, "QuestPackage", Quests("IN_PROGRESS", "COMPLETED"));
                Assert.True(Tap(null, "MainMenuButtonMission"));
                Assert.True(Tap(Missions, "TabMissions"));
                // With skips available, the main mission button claims all missions at once.
                Assert.True(TestHost.Run(() => Label(Missions, "MissionLabel") == "Claim all missions"));
                Assert.Equal(new[] { "Finish now", "Finish now", "Finish now" }, Start.Player.Find(Missions).GetComponentsInChildren<UIMissionEntry>().Select(e => e.DurationLabel.text));

                Assert.True(Tap(Missions, "ButtonMission"));
                // Claim all is sent as index −1 instead of a quest index.
                Assert.Equal(-1, (int)Request(host, "claimQuest")["Params"]["index"]);
            }
        }

        [Fact]
        public void AchievementSuggestionIsTheLowestPriorityAndOnlyARequestedListIsPublished()
        {
            using (var host = new TestHost())
            {
                // Two categories each offer one achievement; the one whose last value is lower, 3
                // against 5, is suggested.
                host.Server.PushOnRequest("achievementGet", Details("buildings", "[[1,\"level\",\"hq\",2,0,0,0,0,0,0,0,\"buildings\",5]]"));
                host.Server.PushOnRequest("achievementGet", Details("research", "[[2,\"level\",\"spying\",1,0,0,0,0,0,0,0,\"research\",3]]"));
                host.StartGame();
                Assert.True(TestHost.Run(() => GameApi.Instance.Achievements.SuggestedId == 2));
                Assert.True(TestHost.Run(() => Label(null, "QuestSuggestion") == "Research spying to level 1"));

                // Pushed without a request, these details are not published, so the suggestion
                // stays on id 2.
                Push(host, "AchievementDetails", "{\"Category\":\"other\",\"SequenceId\":2,\"Buffer\":[[3,\"completed\",\"\",3,0,0,0,0,0,0,0,\"other\",1]]}");
                Push(host, "QuestPackage", Quests("READY"));
                Assert.True(TestHost.Run(() => GameApi.Instance.PlayerQuests.Quests.Length == 1));
                Assert.Equal(2, GameApi.Instance.Achievements.SuggestedId);
                // This answer is queued for the reload that unlocking triggers, making achievement
                // 3 the only one left.
                host.Server.PushOnRequest("achievementGet", Details("other", "[[3,\"completed\",\"\",3,0,0,0,0,0,0,0,\"other\",1]]"));
                Push(host, "AchievementUnlocked", "{\"Id\":2,\"Category\":\"research\",\"Key\":\"spying\",\"Type\":\"level\",\"Value\":1}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Achievements.SuggestedId == 3));
                Assert.Equal("Complete 3 missions", Label(null, "QuestSuggestion"));
                // After the reload, the research category is empty because the unlocked
                // achievement was its only entry.
                Assert.Empty(GameApi.Instance.Achievements.Research);
            }
        }

        [Fact]
        public void EventClaimsFollowTheStatusUpdatesRankRewardsAreGroupedAndTheLastEventHasItsHighscore()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // Level 2 with claimed level 1 leaves a reward to claim; the next update with
                // claimed level 2 clears it.
                Push(host, "GameEventStatusUpdated", "{\"Id\":7,\"Level\":2,\"ClaimedLevel\":1,\"Rank\":0,\"ClaimedRank\":0}");
                Assert.True(TestHost.Run(() => GameApi.Instance.ClaimableEvents.Contains(7)));
                Push(host, "GameEventStatusUpdated", "{\"Id\":7,\"Level\":2,\"ClaimedLevel\":2,\"Rank\":0,\"ClaimedRank\":0}");
                Assert.True(TestHost.Run(() => GameApi.Instance.ClaimableEvents.Count == 0));

                long now = GameApi.Instance.GetServerTime();
                string running = "{\"Id\":5,\"EventKey\":\"gathering\",\"Start\":" + (now - 3600000) + ",\"End\":" + (now + 3600000) + ",\"Points\":150,\"Position\":3}";
                Assert.True(Tap(null, "MainMenuButtonEvents"));
                // An overview for the alliance class leaves the player event view showing its
                // empty state.
                Push(host, "GameEventOverview", "{\"EventClass\":\"alliance\",\"Values\":[" + running.Replace("gathering", "alliance_power") + "]}");
                Assert.True(TestHost.Run(() => Find(Events, "NoEventObject") != null));
                Assert.Null(Find(Events, "EventTaskLabel"));
                Push(host, "GameEventOverview", "{\"EventClass\":\"player\",\"Values\":[" + running + "]}");
                Assert.True(TestHost.Run(() => Find(Events, "NoEventObject") == null));
                // With no past event in the overview, the last highscore button is missing.
                Assert.Null(Find(Events, "ButtonLastHighscore"));
                Assert.True(Tap(Events, "ButtonRankRewards"));
                // Rank rewards are shown grouped into ranges, read from the label of each
                // "Ranks(Clone)" row.
                Assert.Equal(new[] { "Ranks 1 to 9", "Rank 10" }, Start.Player.Find("EventRewardsDetail").GetComponentsInChildren<Transform>().Where(t => t.name == "Ranks(Clone)").Select(t => t.GetComponentInChildren<UILabel>().text));

                string past = "{\"Id\":4,\"EventKey\":\"pve_1\",\"Start\":" + (now - 9600000) + ",\"End\":" + (now - 7200000) + ",\"Points\":600,\"Position\":2}";
                // Adding the ended event 4 fills the last event section, and its task key shows as
                // "Street fights".
                Push(host, "GameEventOverview", "{\"EventClass\":\"player\",\"Values\":[" + running + "," + past + "]}");
                Assert.True(TestHost.Run(() => Label(Events, "LastEventTaskLabel") == "Street fights"));
                Assert.True(Tap(Events, "ButtonLastHighscore"));
                // The last highscore asks for the past event's id, 4, not the running one.
                Assert.Equal(4, (long)Request(host, "eventHighscore")["Params"]["id"]);
                Assert.Equal("Street fights", Label("EventHighscoreView", "Subtitle"));
            }
        }

        [Fact]
        public void StoriesShowOnlyAtTheirProgressAndTutorialsAreSwitchedOffOnTheServer()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                var dialogs = Object.FindObjectOfType<UIDialogManager>();
                // The tutorial is enabled by default after start.
                Assert.True(TestHost.Run(() => dialogs.TutorialEnabled));
                Push(host, "StoryProgress", "{\"Id\":\"pve_1\"}");
                Push(host, "StoryProgress", "{\"Id\":\"pve_2\"}");
                // Two story progresses in a row leave the later story, story_2, as the current
                // dialog.
                Assert.True(TestHost.Run(() => UIDialogManager.UIRootDialogDefinition.Current != null && UIDialogManager.UIRootDialogDefinition.Current.Key == "story_2"));
                Assert.True(TestHost.Run(() => UIOverlay.Instance.Dialog.Label.text == "The gang next door noticed you. Teach them some respect."));

                // Switching the tutorial off is stored on the server as an acknowledgement of
                // "__no_tut".
                dialogs.TutorialEnabled = false;
                JObject off = Request(host, "acknowledgeDialog");
                Assert.Equal("__no_tut", (string)off["Params"]["key"]);
                Push(host, "DialogChanged", "{\"Key\":\"__no_tut\",\"Deleted\":false}");
                Push(host, "DialogChanged", "{\"Key\":\"story_2\",\"Deleted\":false}");
                // Once story_2 is acknowledged, no dialog is current.
                Assert.True(TestHost.Run(() => UIDialogManager.UIRootDialogDefinition.Current == null));
                Assert.False(dialogs.TutorialEnabled);
                // Deleting the "__no_tut" acknowledgement switches the tutorial back on.
                Push(host, "DialogChanged", "{\"Key\":\"__no_tut\",\"Deleted\":true}");
                Assert.True(TestHost.Run(() => dialogs.TutorialEnabled));
            }
        }

        [Fact]
        public void AnOpenPollIsShownBeforeAClosedOne()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                long now = GameApi.Instance.GetServerTime();
                // The closed poll is an earlier copy with id 4 and another title, so its end
                // already lies before now.
                string closed = Poll(now - 7200000, false, 2).Replace("\"Id\":3", "\"Id\":4").Replace("Best car", "Best gun");
                Push(host, "PollCurrent", "{\"Update\":false,\"Polls\":[" + closed + "," + Poll(now, false, 2) + "]}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Polls.Length == 2));
                Assert.True(Tap(null, "MainMenuButtonPolls"));
                Assert.Equal("Best car", Label("PollView", "PollTitle"));
                // The open poll is shown first even though it is second in the list, and the pager
                // counts it as "Poll 2 of 2".
                Assert.Equal("Poll 2 of 2", Label("PollView", "PagerLabel"));

                Assert.True(Tap("PollView", "ButtonNext"));
                Assert.Equal("Best gun", Label("PollView", "PollTitle"));
                Assert.Equal("This poll is closed.", Label("PollView", "StatusLabel"));
                // A closed poll shows its status and offers no vote button.
                Assert.Null(Find("PollView", "ButtonVote"));
            }
        }
    }
}
