/*
 * Drives the alliance screens end to end against the TestHost's scripted server, from the player's
 * side. The nested Game helper taps, types and reads labels on what is shown. Answers and refusals
 * are queued for an action before the tap that sends its request, so the server replies with them.
 * Request then waits for that request and hands back its parameters. Request and Sent share a
 * per-action count of requests already looked at, so each request is checked once and in arrival
 * order. Each test builds a Game in a using block, which starts the host in the constructor and
 * disposes it at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, so these tests take
    /// turns on the shared engine state behind GameApi.Instance, UIViewManager.Instance and
    /// Start.Player.
    /// </summary>
    [Collection("EngineLoop")]
    public class AllianceTests
    {
        /// <summary>
        /// Details of another alliance with two members, Boss as LEADER and Pawn as ASSISTANT. The
        /// tests expect "Boss" in LeaderLabel and "2/100" in MembersLabel when these details are
        /// shown.
        /// </summary>
        const string Knights = "{\"Id\":7,\"Tag\":\"KN\",\"Name\":\"Knights\",\"Power\":12345,\"Motd\":\"Welcome\",\"Description\":\"We ride\",\"JoinMode\":\"OPEN\",\"Members\":["
            + "{\"Id\":2,\"Name\":\"Boss\",\"Role\":\"LEADER\",\"Power\":5000,\"Active\":\"ACTIVE\"},{\"Id\":3,\"Name\":\"Pawn\",\"Role\":\"ASSISTANT\",\"Power\":100,\"Active\":\"NEW\"}]}";
        /// <summary>
        /// The own alliance's details, with Id 5 to match the AllianceJoined push in
        /// OpenOwnAlliance. Player1 (Id 1) is LEADER, Second is CO_LEADER and Pawn is ASSISTANT,
        /// one member per role, which the member table test relies on.
        /// </summary>
        const string Owners = "{\"Id\":5,\"Tag\":\"OW\",\"Name\":\"Owners\",\"Power\":900,\"Motd\":\"Welcome\",\"Description\":\"Ours\",\"JoinMode\":\"INVITE\",\"Members\":["
            + "{\"Id\":1,\"Name\":\"Player1\",\"Role\":\"LEADER\",\"Power\":500,\"Active\":\"ACTIVE\"},{\"Id\":4,\"Name\":\"Second\",\"Role\":\"CO_LEADER\",\"Power\":300,\"Active\":\"ACTIVE\"},"
            + "{\"Id\":3,\"Name\":\"Pawn\",\"Role\":\"ASSISTANT\",\"Power\":100,\"Active\":\"INACTIVE\"}]}";

        // The player's side (taps and typing on what is shown) and the server's: the requests it
        // received, and what the real server would send in answer to an action, ahead of its reply.
        sealed class Game : IDisposable
        {
            /// <summary>
            /// One host per Game, started in the constructor and disposed in Dispose. A test
            /// therefore never sees requests or screens left by another test.
            /// </summary>
            public readonly TestHost Host = new TestHost();
            /// <summary>
            /// For each action, how many of its requests Request has already returned. An action
            /// missing here counts as 0, because TryGetValue leaves the out value at its default.
            /// </summary>
            readonly Dictionary<string, int> looked = new Dictionary<string, int>();

            public Game()
            {
                Host.StartGame();
            }

            /// <summary>
            /// The data is spliced in as is, so it must already be JSON (an object or an array),
            /// and the key is not escaped. For example, Event("AllianceLeft", "{}") gives
            /// {"Type":"EVENT","Key":"AllianceLeft","Data":{}}.
            /// </summary>
            public static string Event(string key, string data)
            {
                return "{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}";
            }

            /// <summary>
            /// Sends the event at once, unasked, as the server does for changes made elsewhere.
            /// </summary>
            public void Push(string key, string data)
            {
                Host.Server.Push(Event(key, data));
            }

            /// <summary>
            /// Each message is handed to PushOnRequest in the order given, so one action can be
            /// answered by several events. At 808, for example, AllianceJoined and then
            /// InvitationRemoved answer invitationAccept.
            /// </summary>
            public void Answer(string action, params string[] messages)
            {
                foreach (string message in messages) Host.Server.PushOnRequest(action, message);
            }

            // The server turns the next request of that action down with the given error.
            public void Refuse(string action, string error)
            {
                // The error text is sent as the key of an API message. At 776 two codes are joined
                // in one text, and the test expects a separate notification for each.
                Host.Server.PushOnRequest(action, "{\"Type\":\"API\",\"Key\":\"" + error + "\"}");
            }

            // The next request of that action the server received (waiting for it), with its parameters.
            public JObject Request(string action)
            {
                int seen;
                looked.TryGetValue(action, out seen);
                // Waits up to 5000 for one more request of this action than was already seen, and
                // otherwise fails with "no request" and the action's name.
                Assert.True(TestHost.Run(() => Host.Server.Requests(action).Length > seen, 5000), "no request " + action);
                // Counted before the read, so the next call returns the following request. At 1104
                // the second diplomacyEdit (index 1) is returned after the first (index 0) was
                // taken at 1095.
                looked[action] = seen + 1;
                return Host.Server.Requests(action)[seen];
            }

            // How many requests of that action the server has received and not yet looked at.
            public int Sent(string action)
            {
                // The condition never holds, so this call only lets the host run for 30 before
                // counting, which leaves room for requests set off just before. Its result is
                // ignored.
                TestHost.Run(() => false, 30);
                int seen;
                looked.TryGetValue(action, out seen);
                // Counted from Received and reduced by the requests Request already returned, but
                // unlike Request this does not advance the count. Calling it again gives the same
                // number until a new request arrives.
                return Host.Server.Received(action).Length - seen;
            }

            public static GameObject Shown(string name)
            {
                GameObject go = null;
                // On timeout the failure message carries Start.Player.Screen(), so a failing test
                // shows what was on screen instead of the element it looked for.
                Assert.True(TestHost.Run(() => (go = Start.Player.Find(name)) != null), name + " is not shown:\n" + Start.Player.Screen());
                return go;
            }

            public void Tap(string name)
            {
                GameObject go = Shown(name);
                // Lets the host run one step before the tap, so an element that was just shown
                // gets a turn to set itself up.
                TestHost.Run(() => false, 1);
                // An element without a Collider passes at once. For one with a disabled Collider,
                // the wait's result is ignored, and the tap is still tried so that the assertion
                // below reports the failure.
                TestHost.Run(() => go.GetComponent<Collider>() == null || go.GetComponent<Collider>().enabled);
                Assert.True(UICamera.Tap(go), "cannot tap " + name);
                // Gives the tap three steps to take effect before the test reads the screen or the
                // server's requests.
                TestHost.Run(() => false, 3);
            }

            public void Type(string name, string text)
            {
                UIInput input = Shown(name).GetComponent<UIInput>();
                // Setting the value alone is not treated as entered text: Submit follows it, and
                // the tax test at 1135 relies on reading back the value the field corrected on
                // submit.
                input.value = text;
                input.Submit();
                TestHost.Run(() => false, 3);
            }

            public static string Text(string view, string label)
            {
                // The first UILabel with that exact name among the view's children, or null when
                // there is none. A missing label therefore fails the caller's Assert.Equal rather
                // than throwing here.
                return Shown(view).GetComponentsInChildren<UILabel>().Where(l => l.name == label).Select(l => l.text).FirstOrDefault();
            }

            // The texts of the notifications shown.
            public static bool Noted(string text)
            {
                // Waits until any label under the UINotificationController has exactly this text.
                // Several notes can be checked one after another, as at 782 and 783.
                return TestHost.Run(() => UnityEngine.Object.FindObjectOfType<UINotificationController>().GetComponentsInChildren<UILabel>().Any(l => l.text == text));
            }

            public static bool Until(Func<bool> condition)
            {
                return TestHost.Run(condition);
            }

            // In an alliance with the given role, its view open on the details the server sends.
            public void OpenOwnAlliance(string role, string details = Owners)
            {
                // The push alone puts the player in alliance 5 with the given role. The wait below
                // makes sure GameApi has taken it in before the view is opened.
                Push("AllianceJoined", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"" + role + "\"}");
                Assert.True(Until(() => GameApi.Instance.IsInAlliance));
                // Queued before the tap, so the getAllianceDetails request sent on opening the
                // view gets these details. Callers can pass their own details, such as Own(role)
                // or the three-member set of the role theory.
                Answer("getAllianceDetails", Event("AllianceDetails", details));
                Tap("AllianceButton");
                // "[OW]" is the Tag "OW" of the details in brackets. Once it is shown, the view is
                // known to hold the queued details and not an empty state.
                Assert.True(Until(() => Text("AllianceView", "TagLabel") == "[OW]"));
            }

            // As the leader of an own alliance, the details of Knights found through the search.
            public void OpenKnightsAsLeader()
            {
                // The player leads the own alliance Owners. Tests built on this can check what a
                // leader may do to another alliance, such as the disabled JoinButton at 1132.
                OpenOwnAlliance("LEADER");
                Tap("AllianceSearchButton");
                Type("AllianceQuery", "Kni");
                // The results are pushed without waiting for the findAlliances request, because
                // the search results arrive as an event and are not an answer to the request.
                Push("AllianceSearchResults", "{\"Query\":\"Kni\",\"More\":false,\"Items\":[{\"_v\":[7,\"KN\",\"Knights\",12345,0,12]}]}");
                Answer("getAllianceDetails", Event("AllianceDetails", Knights));
                // Tapping the one search result sends getAllianceDetails, answered with Knights,
                // and the wait below ends only once Boss is shown as its leader.
                Tap("AllianceSearchEntry(Clone)");
                Assert.True(Until(() => Text("AllianceDetailView", "LeaderLabel") == "Boss"));
            }

            public void Dispose()
            {
                Host.Dispose();
            }
        }

        [Fact]
        public void APlayerWithoutAllianceFindsOneLooksAtItAndJoins()
        {
            using (var game = new Game())
            {
                game.Tap("AllianceButton");
                // Queued before RecommendedTabButton is tapped, because that tap sends
                // suggestAlliances. Request at 734 then only confirms that the request was sent.
                game.Answer("suggestAlliances", Game.Event("SuggestedAlliances", "{\"Results\":[[9,\"WO\",\"Wolves\",800,4]]}"));
                game.Tap("RecommendedTabButton");
                game.Request("suggestAlliances");
                Assert.True(Game.Until(() => Game.Text("RecommendedTab", "NameLabel") == "Wolves"));
                game.Tap("SearchTabButton");
                game.Type("AllianceQuery", "Kni");
                Assert.Equal("Kni", (string)game.Request("findAlliances")["query"]);
                game.Push("AllianceSearchResults", "{\"Query\":\"Kni\",\"More\":false,\"Items\":[{\"_v\":[7,\"KN\",\"Knights\",12345,0,12]}]}");
                // The expected "12/100" comes from the pushed search result alone; no details have
                // been asked for yet.
                Assert.True(Game.Until(() => Game.Text("AllianceJoinView", "MembersLabel") == "12/100"));

                game.Answer("getAllianceDetails", Game.Event("AllianceDetails", Knights));
                game.Tap("AllianceSearchEntry(Clone)");
                Assert.Equal(7, (long)game.Request("getAllianceDetails")["allianceId"]);
                Assert.True(Game.Until(() => Game.Text("AllianceDetailView", "LeaderLabel") == "Boss"));
                Assert.Equal("[KN] Knights", Game.Text("AllianceDetailView", "NameLabel"));
                // After the details arrive the same label shows "2/100", counted from the two
                // members in Knights.
                Assert.Equal("2/100", Game.Text("AllianceDetailView", "MembersLabel"));
                Assert.Equal("Open", Game.Text("AllianceDetailView", "InviteTypeLabel"));

                // Joining is answered with AllianceJoined for Knights. The test expects the join
                // view to close, AllianceView to open and GameApi to hold alliance 7 by name.
                game.Answer("joinAlliance", Game.Event("AllianceJoined", "{\"Id\":7,\"Name\":\"[KN] Knights\",\"Role\":\"ASSISTANT\"}"));
                game.Tap("JoinButton");
                Assert.Equal(7, (long)game.Request("joinAlliance")["id"]);
                Assert.True(Game.Until(() => UIViewManager.Instance.AllianceView.gameObject.activeInHierarchy));
                Assert.Equal(7, GameApi.Instance.Alliance.Id);
                Assert.Equal("Knights", GameApi.Instance.Alliance.Name);
                Assert.False(UIViewManager.Instance.AllianceJoinView.IsActive);
            }
        }

        [Fact]
        public void FoundingAnAllianceNeedsATagOfTwoAndANameOfFourAndShowsEachErrorTheServerNames()
        {
            using (var game = new Game())
            {
                game.Tap("AllianceButton");
                game.Tap("CreateTabButton");
                // Each Type submits, so both fields are checked after every change. A one-letter
                // tag or a three-letter name each keeps ButtonCreate disabled, while "KN" with
                // "Knights" enables it.
                game.Type("Tag", "K");
                game.Type("NameField", "Knights");
                Assert.False(Game.Shown("ButtonCreate").GetComponent<UIButton>().isEnabled);
                game.Type("Tag", "KN");
                game.Type("NameField", "Kni");
                Assert.False(Game.Shown("ButtonCreate").GetComponent<UIButton>().isEnabled);
                game.Type("NameField", "Knights");
                // The test expects this tap to switch the join mode from its default, since the
                // createAlliance request at 781 must carry JoinModeType.CLOSED.
                game.Tap("ButtonMode");

                // The refusal is queued first, so the first create fails. The player must stay
                // outside any alliance, and the same form can then be sent again at 787.
                game.Refuse("createAlliance", "Error: duplicate_alliance_tag, illegal_chars");
                game.Tap("ButtonCreate");
                JObject request = game.Request("createAlliance");
                Assert.Equal("KN", (string)request["tag"]);
                Assert.Equal("Knights", (string)request["name"]);
                Assert.Equal((int)JoinModeType.CLOSED, (int)request["joinMode"]);
                Assert.True(Game.Noted("This tag is already taken."));
                Assert.True(Game.Noted("The text holds characters that are not allowed."));
                Assert.False(GameApi.Instance.IsInAlliance);

                // The second attempt is answered with AllianceJoined as LEADER, which the test
                // expects to open the "Alliance founded" dialog over AllianceView.
                game.Answer("createAlliance", Game.Event("AllianceJoined", "{\"Id\":8,\"Name\":\"[KN] Knights\",\"Role\":\"LEADER\"}"));
                game.Tap("ButtonCreate");
                game.Request("createAlliance");
                Assert.True(Game.Until(() => UIViewManager.Instance.ModalDialogView.IsActive));
                Assert.Equal("Alliance founded", Game.Text("ModalDialogView", "Title"));
                Assert.True(UIViewManager.Instance.AllianceView.IsActive);
                Assert.Equal(AllianceRoleType.LEADER, GameApi.Instance.Alliance.Role);
            }
        }

        [Fact]
        public void AnInvitationIsListedAcknowledgedAndAcceptedAndLeavesTheListWhenTheServerRemovesIt()
        {
            using (var game = new Game())
            {
                game.Tap("AllianceButton");
                // Read 0 marks the invitation unread. After showing it, the client is expected to
                // send invitationMarkRead with its id "i1".
                game.Answer("invitationGet", Game.Event("InvitationData", "{\"Id\":\"i1\",\"AllianceName\":\"[KN] Knights\",\"Sender\":{\"Label\":\"Boss\",\"PlayerId\":2},\"Read\":0}"));
                game.Tap("JoinInvitationsButton");
                game.Request("invitationGet");
                Assert.True(Game.Until(() => Game.Text("AllianceInvitationsView", "Body") == "Boss invites you to join [KN] Knights."));
                Assert.Equal("i1", (string)game.Request("invitationMarkRead")["invitationIds"][0]);

                // Both events answer the accept, and the wait at 811 needs both: membership from
                // AllianceJoined and the entry gone from InvitationRemoved.
                game.Answer("invitationAccept", Game.Event("AllianceJoined", "{\"Id\":7,\"Name\":\"[KN] Knights\",\"Role\":\"ASSISTANT\"}"), Game.Event("InvitationRemoved", "{\"Id\":\"i1\"}"));
                game.Tap("AcceptButton");
                Assert.Equal("i1", (string)game.Request("invitationAccept")["invitationId"]);
                Assert.True(Game.Until(() => GameApi.Instance.IsInAlliance && Start.Player.Find("InvitationEntry(Clone)") == null));
            }
        }

        [Fact]
        public void TheLeaderSeesMembersByRolePromotesOneEditsTheProfileAndLeaves()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("LEADER");
                var table = Game.Shown("MemberTable").GetComponent<UITable>();
                // Six rows: a header per role and one row per member, one member for each role in
                // Owners.
                Assert.True(Game.Until(() => table.GetChildList().Count == 6));
                // The headers run from LEADER down to ASSISTANT, each followed by its members. The
                // numbers in the names imply AllianceRoleType values LEADER 2, CO_LEADER 1 and
                // ASSISTANT 0, so member rows are named role number, "_" and name, as "0_Pawn".
                Assert.Equal(new[] { "Role_LEADER_2", "2_Player1", "Role_CO_LEADER_1", "1_Second", "Role_ASSISTANT_0", "0_Pawn" }, table.GetChildList().Select(t => t.name));

                game.Tap("0_Pawn");
                Assert.Equal("Pawn", Game.Text("AllianceMemberActionView", "LabelTitle"));
                game.Tap("ButtonPromote");
                // Promoting sends Pawn's Id 3 from the Owners details, not a row index.
                Assert.Equal(3, (long)game.Request("memberPromote")["memberId"]);

                // Queued ahead of the menu taps, so the details request the profile editor sends
                // gets Owners, whose Motd "Welcome" must appear in the field at 833.
                game.Answer("getAllianceDetails", Game.Event("AllianceDetails", Owners));
                game.Tap("AllianceMenuButton");
                game.Tap("EditProfile");
                Assert.True(Game.Until(() => Game.Shown("AllianceMotd").GetComponent<UIInput>().value == "Welcome"));
                game.Type("AllianceMotd", "Meet at noon");
                game.Tap("SaveProfileButton");
                Assert.Equal("Meet at noon", (string)game.Request("updateAllianceMotd")["motd"]);
                Assert.True(Game.Noted("The alliance profile was saved."));
                // Only the motd was changed, so the test expects no request for the description or
                // the name; Sent returns 0 for both.
                Assert.Equal(0, game.Sent("updateAllianceDescription"));
                Assert.Equal(0, game.Sent("updateAllianceName"));

                game.Tap("AllianceMenuButton");
                game.Tap("LeaveAlliance");
                Assert.Equal("Leave alliance", Game.Text("ModalConfirmation", "Title"));
                // Queued before ButtonConfirm, since only the confirmation sends leaveAlliance.
                // AllianceLeft then has to clear the membership and close AllianceView.
                game.Answer("leaveAlliance", Game.Event("AllianceLeft", "{}"));
                game.Tap("ButtonConfirm");
                game.Request("leaveAlliance");
                Assert.True(Game.Until(() => !GameApi.Instance.IsInAlliance && !UIViewManager.Instance.AllianceView.gameObject.activeSelf));
            }
        }

        [Fact]
        public void TheLeaderInvitesAMemberOfAnotherAllianceAndWritesToAllMembers()
        {
            using (var game = new Game())
            {
                game.OpenKnightsAsLeader();
                game.Tap("MembersButton");
                // Opening the members of another alliance must leave no busy overlay that would
                // block the taps below.
                Assert.False(UIViewManager.Instance.BusyModal.IsActive);
                // In Knights, Pawn is ASSISTANT, so the row is "0_Pawn" here as in the own
                // alliance. The invite that follows sends Pawn's Id 3 as playerId.
                game.Tap("0_Pawn");
                game.Tap("AllianceInviteButton");
                Assert.Equal("Invite player", Game.Text("ModalConfirmation", "Title"));
                game.Tap("ButtonConfirm");
                Assert.Equal(3, (long)game.Request("invitationSend")["playerId"]);
                Assert.True(Game.Noted("Invitation sent."));

                game.Tap("AllianceButton");
                Assert.True(Game.Until(() => UIViewManager.Instance.AllianceView.IsActive));
                game.Tap("AllianceMenuButton");
                game.Tap("MailAll");
                game.Type("MessageSubject", "Muster");
                game.Type("MessageText", "All at the gate at noon.");
                game.Tap("MessageSendButton");
                JObject mail = game.Request("sendMessageToAlliance");
                Assert.Equal("Muster", (string)mail["subject"]);
                // Mail to all members leaves out toLeaders, so the indexer returns null rather
                // than false.
                Assert.Null(mail["toLeaders"]);
            }
        }

        [Fact]
        public void EachChangeOfMembersOrRolesReloadsTheOwnAllianceOnce()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("LEADER");
                game.Push("AllianceUpdated", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"LEADER\"}");
                game.Push("AllianceUpdated", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"LEADER\"}");
                Assert.True(Game.Until(() => game.Sent("getAllianceDetails") == 3));
                game.Push("AlliancePropertyChanged", "{\"PropertyName\":\"motd\",\"NewValue\":\"Hi\"}");
                game.Push("AlliancePropertyChanged", "{\"PropertyName\":\"memberRoles\"}");
                Assert.True(Game.Until(() => game.Sent("getAllianceDetails") >= 4));
                Assert.Equal(4, game.Sent("getAllianceDetails"));
            }
        }

        /// <summary>
        /// Each row gives the own role, the role of the member Second, and whether Promote, Demote
        /// and Kick are offered for Second. A leader may promote and kick lower roles and demote a
        /// co-leader, a co-leader may only kick an assistant, and nothing is offered against an
        /// equal or higher role.
        /// </summary>
        [Theory]
        [InlineData("LEADER", "CO_LEADER", true, true, true)]
        [InlineData("LEADER", "ASSISTANT", true, false, true)]
        [InlineData("CO_LEADER", "ASSISTANT", false, false, true)]
        [InlineData("CO_LEADER", "LEADER", false, false, false)]
        [InlineData("ASSISTANT", "CO_LEADER", false, false, false)]
        public void TheMemberMenuOffersOnlyWhatTheRolesAllow(string own, string member, bool promote, bool demote, bool kick)
        {
            using (var game = new Game())
            {
                // Player1 (Id 1) holds the own role and Second holds the member role. Chief (Id 9)
                // is a LEADER in every row, so the alliance has a leader even when the player is
                // not one.
                game.OpenOwnAlliance(own, "{\"Id\":5,\"Tag\":\"OW\",\"Name\":\"Owners\",\"JoinMode\":\"OPEN\",\"Members\":[{\"Id\":1,\"Name\":\"Player1\",\"Role\":\"" + own
                    + "\"},{\"Id\":4,\"Name\":\"Second\",\"Role\":\"" + member + "\"},{\"Id\":9,\"Name\":\"Chief\",\"Role\":\"LEADER\"}]}");
                // The row name is built from the enum value as in 823, so a CO_LEADER Second is
                // tapped as "1_Second".
                game.Tap(((int)Enum.Parse<AllianceRoleType>(member)) + "_Second");
                Assert.True(Game.Until(() => UIViewManager.Instance.AllianceMemberActionView.IsActive));
                Assert.Equal(promote, Start.Player.Find("ButtonPromote") != null);
                Assert.Equal(demote, Start.Player.Find("ButtonDemote") != null);
                Assert.Equal(kick, Start.Player.Find("ButtonKick") != null);
            }
        }

        static string Own(string role)
        {
            // Minimal own-alliance details: the player with the given role and Chief as LEADER,
            // both ACTIVE. With these two members AllianceView shows "2 / 5" at 980.
            return "{\"Id\":5,\"Tag\":\"OW\",\"Name\":\"Owners\",\"JoinMode\":\"OPEN\",\"Members\":[{\"Id\":1,\"Name\":\"Player1\",\"Role\":\"" + role
                + "\",\"Active\":\"ACTIVE\"},{\"Id\":9,\"Name\":\"Chief\",\"Role\":\"LEADER\",\"Active\":\"ACTIVE\"}]}";
        }

        [Fact]
        public void OpenHelpRequestsShowTheHelpButtonAndOneTapHelpsThemAll()
        {
            using (var game = new Game())
            {
                game.Push("AllianceJoined", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"ASSISTANT\"}");
                long later = GameApi.Instance.GetServerTime() + 600000;
                // Three help requests, two expiring 600000 after the current server time and one
                // at 1, long past. The wait below expects a count of 2, so the expired one is not
                // counted despite "Count":3.
                game.Push("HelpRequests", "{\"Count\":3,\"Expires\":[" + later + "," + later + ",1]}");
                Assert.True(Game.Until(() => GameApi.Instance.HelpRequests == 2));

                game.Tap("AllianceHelpButton");
                game.Request("sendHelp");
                // With two requests helped the button shows "+ 200", and the note counts the same
                // 2 members.
                Assert.Equal("+ 200", Game.Text("AllianceHelpButton", "PointsLabel"));
                Assert.True(Game.Noted("You helped 2 alliance members."));
                game.Push("HelpRequests", "{\"Count\":0,\"Expires\":[]}");
                // An empty push drops the count to 0, and the help button's Collider is then
                // expected to be disabled so it cannot be tapped.
                Assert.True(Game.Until(() => !Game.Shown("AllianceHelpButton").GetComponent<Collider>().enabled));
            }
        }

        [Fact]
        public void AMemberAsksTheAllianceToHelpWithARunningConstructionOnce()
        {
            using (var game = new Game())
            {
                game.Push("AllianceJoined", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"ASSISTANT\"}");
                game.Push("BuildingCreated", "{\"Id\":7,\"Type\":\"hq\",\"Slot\":1,\"Level\":1}");
                long now = GameApi.Instance.GetServerTime();
                // An upgrade of building 7 running for 600000 from now, so it is still open when
                // help is asked for.
                game.Push("TaskAdded", "{\"Id\":3,\"Type\":\"UpgradeBuilding\",\"Start\":" + now + ",\"End\":" + (now + 600000) + ",\"Params\":[7,2]}");
                game.Tap("ButtonHelp");
                Assert.Equal(3, (long)game.Request("requestHelp")["taskId"]);

                // Once the server records help for task 3 (HelpId "h3"), ButtonHelp must go and
                // ButtonSpeedup take its place, so help can be asked only once per task.
                game.Push("TaskUpdated", "{\"Id\":3,\"Speedup\":60000,\"HelpId\":\"h3\"}");
                Assert.True(Game.Until(() => Start.Player.Find("ButtonHelp") == null && Start.Player.Find("ButtonSpeedup") != null));
            }
        }

        [Fact]
        public void HelpFromAMemberIsNotedAndLeavingTheAllianceDropsOpenHelpRequests()
        {
            using (var game = new Game())
            {
                game.Push("AllianceJoined", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"ASSISTANT\"}");
                game.Push("HelpRequests", "{\"Count\":1,\"Expires\":[" + (GameApi.Instance.GetServerTime() + 600000) + "]}");
                Assert.True(Game.Until(() => GameApi.Instance.HelpRequests == 1));
                game.Push("HelpReceived", "{\"SenderName\":\"Chief\"}");
                // The expected text is the localized "ui.alliance_help_received" formatted with
                // the sender's name, so the test follows whatever the localization holds.
                Assert.True(Game.Noted(GarnetecLocalization.GetFormattedValue("ui.alliance_help_received", "Chief")));

                game.Push("AllianceLeft", "{}");
                // Leaving must also reset the open help requests to 0 and then disable the help
                // button, as the next assertion checks.
                Assert.True(Game.Until(() => GameApi.Instance.HelpRequests == 0 && !GameApi.Instance.IsInAlliance));
                Assert.True(Game.Until(() => !Game.Shown("AllianceHelpButton").GetComponent<Collider>().enabled));
            }
        }

        [Fact]
        public void AMemberClaimsAGiftAndBuysFromTheAllianceStoreWithLoyalty()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("ASSISTANT", Own("ASSISTANT"));
                Assert.Equal("2 / 5", Game.Text("AllianceView", "LabelProgress"));

                // Both events answer giftData. The gift is created now and marked new, so
                // GiftCount reaches 1 before it is claimed.
                game.Answer("giftData", Game.Event("AllianceGiftLevel", "{\"Level\":2,\"Points\":250,\"Next\":1000}"),
                    Game.Event("AllianceGiftReceived", "{\"Id\":\"g1\",\"Level\":2,\"Info\":\"A crate\",\"Created\":" + GameApi.Instance.GetServerTime() + ",\"IsNew\":true}"));
                game.Tap("AllianceGiftsButton");
                game.Request("giftData");
                Assert.True(Game.Until(() => Game.Text("AllianceGiftsView", "InfoLabel") == "A crate"));
                Assert.Equal("Gift level 2", Game.Text("AllianceGiftsView", "LevelLabel"));
                Assert.Equal(1, GameApi.Instance.GiftCount);
                game.Tap("ClaimButton");
                Assert.Equal("g1", (string)game.Request("giftClaim")["id"]);
                Assert.True(Game.Until(() => Start.Player.Find("GiftEntry(Clone)") == null));

                game.Push("LoyaltyUpdated", "{\"NewValue\":40,\"OldValue\":0}");
                game.Answer("getAllianceStore", Game.Event("AllianceStore", "{\"Coins\":0,\"Items\":{\"type1_1000\":3}}"));
                game.Tap("AllianceStoreButton");
                game.Request("getAllianceStore");
                Assert.True(Game.Until(() => Game.Text("AllianceStoreView", "Count") == "In stock: 3"));
                // An ASSISTANT gets no second tab, while the leader test at 1026 uses TabButton1
                // to get from restocking to buying. The test expects the own-buy entry to send the
                // item key with count 1.
                Assert.Null(Start.Player.Find("TabButton2"));
                game.Tap("BuySelfButton");
                JObject buy = game.Request("buyFromAllianceStore");
                Assert.Equal("type1_1000", (string)buy["key"]);
                Assert.Equal(1, (int)buy["count"]);
            }
        }

        [Fact]
        public void LeadersRestockWithAllianceCoinsAndBuyingNeedsEnoughLoyalty()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("LEADER");
                // Five coins and two items. type1_1000 has 0 in stock and its restock button stays
                // disabled at 1018, while type2_1000 has -1 and its restock button is hidden at
                // 1019.
                game.Answer("getAllianceStore", Game.Event("AllianceStore", "{\"Coins\":5,\"Items\":{\"type1_1000\":0,\"type2_1000\":-1}}"));
                game.Tap("AllianceStoreButton");
                game.Tap("SelectRestockButton");
                game.Request("getAllianceStore");
                Assert.True(Game.Until(() => Game.Shown("AllianceStoreView").GetComponentsInChildren<UIAllianceStoreEntry>().Length == 2));
                var entries = Game.Shown("AllianceStoreView").GetComponentsInChildren<UIAllianceStoreEntry>();
                Assert.False(entries[0].BuyAllianceButton.isEnabled);
                Assert.False(entries[1].BuyAllianceButton.gameObject.activeSelf);

                // With 50 coins the restock button of type1_1000 becomes enabled, and tapping it
                // directly sends restockAllianceStore with that key.
                game.Push("AllianceStore", "{\"Coins\":50,\"Items\":{\"type1_1000\":0,\"type2_1000\":-1}}");
                Assert.True(Game.Until(() => entries[0].BuyAllianceButton.isEnabled));
                Assert.True(UICamera.Tap(entries[0].BuyAllianceButton.gameObject));
                Assert.Equal("type1_1000", (string)game.Request("restockAllianceStore")["key"]);

                game.Tap("TabButton1");
                Assert.True(Game.Until(() => entries[0].BuySelfButton.gameObject.activeInHierarchy));
                // No loyalty has been pushed in this test yet, so both own-buy buttons are
                // disabled at first.
                Assert.False(entries[0].BuySelfButton.isEnabled);
                Assert.False(entries[1].BuySelfButton.isEnabled);
                game.Push("LoyaltyUpdated", "{\"NewValue\":40,\"OldValue\":0}");
                Assert.True(Game.Until(() => entries[1].BuySelfButton.isEnabled));
                // After 40 loyalty only type2_1000 can be bought. type1_1000 still had 0 in the
                // last store the client received, because the restock was never answered.
                Assert.False(entries[0].BuySelfButton.isEnabled);
            }
        }

        /// <summary>
        /// Each row gives the active members, the expected gift level, the points of the next level
        /// and the progress toward it. The last row shows the case past the top: 60 active stays at
        /// level 5, next stays 50 and progress is full at 1.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 5, 0f)]
        [InlineData(7, 1, 10, 0.4f)]
        [InlineData(35, 4, 50, 0f)]
        [InlineData(60, 5, 50, 1f)]
        public void TheLoginBonusLevelFollowsTheActiveMembers(int active, int level, int next, float progress)
        {
            int nextPoints;
            float reached;
            // Calls the method on a GameApi added to a bare GameObject, so this theory needs no
            // Game or server.
            Assert.Equal(level, new GameObject("Api").AddComponent<GameApi>().GetRetentionActivityGiftLevel(active, out nextPoints, out reached));
            Assert.Equal(next, nextPoints);
            // Floats are compared after rounding to 3 decimals, so 0.4 matches despite binary
            // rounding.
            Assert.Equal(progress, reached, 3);
        }

        [Fact]
        public void OnlyNewGiftsCountAndRemovalsAndLeavingBringTheCountDown()
        {
            using (var game = new Game())
            {
                long now = GameApi.Instance.GetServerTime();
                game.Push("AllianceJoined", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"ASSISTANT\"}");
                // Of three gifts only "a" and "c" are new, and the wait at 1060 expects GiftCount
                // 2: old gifts are not counted.
                game.Push("AllianceGiftReceived", "{\"Id\":\"a\",\"Created\":" + now + ",\"IsNew\":true}");
                game.Push("AllianceGiftReceived", "{\"Id\":\"b\",\"Created\":" + now + ",\"IsNew\":false}");
                game.Push("AllianceGiftReceived", "{\"Id\":\"c\",\"Created\":" + now + ",\"IsNew\":true}");
                Assert.True(Game.Until(() => GameApi.Instance.GiftCount == 2));
                game.Push("AllianceGiftRemoved", "{\"Ids\":[\"a\",\"b\",\"c\"]}");
                Assert.True(Game.Until(() => GameApi.Instance.GiftCount == 0));
                // AllianceGiftCount sets the count directly to 4, even though no gift is held
                // after the removal above.
                game.Push("AllianceGiftCount", "{\"Count\":4}");
                Assert.True(Game.Until(() => GameApi.Instance.GiftCount == 4));
                game.Push("AllianceLeft", "{}");
                Assert.True(Game.Until(() => GameApi.Instance.GiftCount == 0));
                // Boundary of expiry: a gift exactly GIFT_EXPIRE_MS old is still valid, and one 1
                // older is expired.
                Assert.True(new AllianceGiftData { Created = now - AllianceGiftData.GIFT_EXPIRE_MS - 1 }.IsExpired(now));
                Assert.False(new AllianceGiftData { Created = now - AllianceGiftData.GIFT_EXPIRE_MS }.IsExpired(now));
            }
        }

        [Fact]
        public void TheLeaderListsRelationsAndPicksAnotherAllianceAsFoe()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("LEADER");
                // One friend and no foes. The empty foe list shows "No entries." in its
                // StatusLabel.
                game.Answer("diplomacyDetails", Game.Event("DiplomacyDetails", "{\"Id\":5,\"Friends\":[{\"Id\":9,\"Name\":\"Wolves\",\"Tag\":\"WO\"}],\"Foes\":[]}"));
                game.Tap("DiplomacyTabButton");
                game.Request("diplomacyDetails");
                Assert.True(Game.Until(() => Game.Text("FriendList", "NameLabel") == "Wolves"));
                Assert.Equal("No entries.", Game.Text("FoeList", "StatusLabel"));

                game.Tap("AddFoeButton");
                Assert.Equal("Choose a foe", Game.Text("AlliancePicker", "PickerTitle"));
                game.Type("AlliancePickerInput", "Bea");
                Assert.Equal("Bea", (string)game.Request("findAlliances")["query"]);
                game.Push("AllianceSearchResults", "{\"Query\":\"Bea\",\"More\":false,\"Items\":[{\"_v\":[11,\"BE\",\"Bears\",500,0,3]}]}");
                game.Tap("AllianceDiplomacyEntry(Clone)");
                Assert.Equal("Make Bears a foe?", Game.Text("ModalConfirmation", "Text"));

                // The edit is answered with the new relation ids and then fresh details. Each is
                // needed: the ids set GetDiplomacyStatus(11) to FOE, and the details add Bears to
                // the foe list.
                game.Answer("diplomacyEdit", Game.Event("DiplomacyUpdated", "{\"Id\":5,\"Friends\":[9],\"Foes\":[11]}"),
                    Game.Event("DiplomacyDetails", "{\"Id\":5,\"Friends\":[{\"Id\":9,\"Name\":\"Wolves\",\"Tag\":\"WO\"}],\"Foes\":[{\"Id\":11,\"Name\":\"Bears\",\"Tag\":\"BE\"}]}"));
                game.Tap("ButtonConfirm");
                JObject edit = game.Request("diplomacyEdit");
                Assert.Equal(11, (long)edit["id"]);
                Assert.Equal((int)DiplomacyStatusType.FOE, (int)edit["status"]);
                Assert.True(Game.Noted("The alliance is now a foe."));
                Assert.Equal(DiplomacyStatusType.FOE, GameApi.Instance.GetDiplomacyStatus(11));
                Assert.True(Game.Until(() => Game.Text("FoeList", "NameLabel") == "Bears"));
                // The picker must close by itself once the foe is set.
                Assert.True(Game.Until(() => !UIViewManager.Instance.AlliancePicker.IsActive));

                // The test expects this RemoveButton to belong to the Wolves entry in the friend
                // list, so the request removes alliance 9 by setting it to NONE.
                game.Tap("RemoveButton");
                JObject removal = game.Request("diplomacyEdit");
                Assert.Equal(9, (long)removal["id"]);
                Assert.Equal((int)DiplomacyStatusType.NONE, (int)removal["status"]);
            }
        }

        [Fact]
        public void RelationsOfOtherAlliancesAreIgnoredAndLeavingClearsOwn()
        {
            using (var game = new Game())
            {
                game.Push("AllianceJoined", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"CO_LEADER\"}");
                // An update for alliance 6, which is not the player's alliance 5. The assertion at
                // 1119 expects friend 9 from it to stay NONE.
                game.Push("DiplomacyUpdated", "{\"Id\":6,\"Friends\":[9],\"Foes\":[]}");
                game.Push("DiplomacyUpdated", "{\"Id\":5,\"Friends\":[],\"Foes\":[11]}");
                Assert.True(Game.Until(() => GameApi.Instance.GetDiplomacyStatus(11) == DiplomacyStatusType.FOE));
                Assert.Equal(DiplomacyStatusType.NONE, GameApi.Instance.GetDiplomacyStatus(9));
                // A foe's name gets the crossed-swords emoji appended.
                Assert.Equal("Bears" + FFEmojiBase.EMOJI_CROSSED_SWORDS, GameApi.Instance.FormatNameWithDiplomacyStatus("Bears", 11));
                game.Push("AllianceLeft", "{}");
                Assert.True(Game.Until(() => GameApi.Instance.GetDiplomacyStatus(11) == DiplomacyStatusType.NONE));
            }
        }

        [Fact]
        public void TheLeaderDemandsTributeOfAtMostTwentyPercentFromAnotherAlliance()
        {
            using (var game = new Game())
            {
                game.OpenKnightsAsLeader();
                // The leader of another alliance cannot join Knights, so JoinButton is disabled on
                // its details.
                Assert.False(Game.Shown("JoinButton").GetComponent<UIButton>().isEnabled);

                game.Tap("CreateBlackmailButton");
                game.Type("TaxInput", "35");
                // The rate is clamped on submit to 1 through 20: 35 becomes 20 and 0 becomes 1 at
                // 1138. The 12 typed next stays as it is.
                Assert.Equal("20", Game.Shown("TaxInput").GetComponent<UIInput>().value);
                game.Type("TaxInput", "0");
                Assert.Equal("1", Game.Shown("TaxInput").GetComponent<UIInput>().value);
                game.Type("TaxInput", "12");
                game.Type("MessageInput", "Pay up");
                game.Tap("SubmitBlackmailButton");
                JObject demand = game.Request("blackmailingCreate");
                Assert.Equal(7, (long)demand["allianceId"]);
                Assert.Equal(12, (int)demand["taxRate"]);
                Assert.Equal("Pay up", (string)demand["message"]);
                Assert.True(Game.Noted("Your tribute demand was sent."));
            }
        }

        [Fact]
        public void TheLeaderWithdrawsCollectedTributeWithinTheLimitOfTheRole()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("LEADER");
                // Funds per resource type. The first holds 600000, which is over the leader's
                // withdrawal limit of 500000 shown at 1161.
                game.Push("BlackmailingFunds", "[600000,2000,0,0,0]");
                Assert.True(Game.Until(() => GameApi.Instance.BlackmailingFunds != null && GameApi.Instance.BlackmailingFunds[0] == 600000));
                game.Tap("TributeTabButton");
                game.Request("blackmailingStats");
                game.Tap("WithdrawButton");
                Assert.True(Game.Until(() => Game.Text("WithdrawFundsView", "LimitLabel") == "Withdrawn: 0 of 500000"));
                var sliders = Game.Shown("WithdrawFundsView").GetComponentsInChildren<UILabeledSlider>();
                sliders[0].Slider.value = 1f;
                // A full first slider asks for all 600000, over the 500000 limit, so submitting is
                // disabled.
                Assert.False(Game.Shown("WithdrawSubmitButton").GetComponent<UIButton>().isEnabled);
                // Half of 600000 is 300000, within the limit. The full second slider gives all
                // 2000 of the second type, and the untouched types are left out of the request.
                sliders[0].Slider.value = 0.5f;
                sliders[1].Slider.value = 1f;
                game.Tap("WithdrawSubmitButton");
                JObject withdrawal = game.Request("blackmailingWithdraw");
                Assert.Equal(300000, (int)withdrawal["TYPE_1"]);
                Assert.Equal(2000, (int)withdrawal["TYPE_2"]);
                Assert.Null(withdrawal["TYPE_3"]);
            }
        }

        [Fact]
        public void ATributeDemandReachesTheLeadersInboxAndIsAccepted()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("LEADER");
                // Two incoming demands. Only the unaccepted b1 is expected in the inbox
                // (Assert.Single at 1186), so accepted ones are not listed.
                game.Answer("blackmailingRelations", Game.Event("BlackmailingRelations", "[{\"Id\":\"b1\",\"Kind\":\"in\",\"AllianceId\":9,\"Label\":\"[WO] Wolves\",\"Tax\":10,\"Message\":\"Pay\",\"Accepted\":false},"
                    + "{\"Id\":\"b2\",\"Kind\":\"in\",\"AllianceId\":8,\"Label\":\"[FX] Foxes\",\"Tax\":5,\"Accepted\":true}]"));
                game.Tap("AllianceInvitationsButton");
                Assert.True((bool)game.Request("blackmailingRelations")["in"]);
                Assert.True(Game.Until(() => Game.Text("AllianceInvitationsView", "Subject") == "[WO] Wolves demands 10% tribute"));
                Assert.Single(Game.Shown("AllianceInvitationsView").GetComponentsInChildren<UIInvitationEntry>());
                // The demand's message is shown in quotes.
                Assert.Equal("\"Pay\"", Game.Text("AllianceInvitationsView", "Body"));

                game.Tap("AcceptButton");
                Assert.Equal("b1", (string)game.Request("blackmailingAccept")["blackmailingId"]);
                Assert.True(Game.Noted("You accepted the tribute demand."));
            }
        }

        [Fact]
        public void AttackingATributaryOrAFriendAsksFirst()
        {
            using (var game = new Game())
            {
                game.Push("AllianceJoined", "{\"Id\":5,\"Name\":\"[OW] Owners\",\"Role\":\"LEADER\"}");
                // Alliance 7 pays tribute to the own alliance 5, and alliance 9 is a friend. The
                // wait below makes sure both lists are filled before the checks.
                game.Push("BlackmailingRelationsUpdated", "{\"AllianceId\":5,\"Ids\":[7]}");
                game.Push("DiplomacyUpdated", "{\"Id\":5,\"Friends\":[9],\"Foes\":[]}");
                Assert.True(Game.Until(() => GameApi.Instance.BlackmailedIds.Length == 1 && GameApi.Instance.FriendAllianceIds.Length == 1));
                bool? attack = null;
                // Alliance 12 is neither a tributary nor a friend, so the callback is expected to
                // run at once with true, without a dialog.
                UIViewManager.Instance.ConfirmIfBlackmailed(12, ok => attack = ok);
                Assert.True(attack);
                // A tributary asks first. Cancelling the dialog at 1209 must call back with false.
                UIViewManager.Instance.ConfirmIfBlackmailed(7, ok => attack = ok);
                Assert.Equal("Attack a tributary?", Game.Text("ModalConfirmation", "Title"));
                game.Tap("ButtonCancel");
                Assert.False(attack);
                UIViewManager.Instance.ConfirmIfBlackmailed(9, ok => attack = ok);
                Assert.True(Game.Until(() => Game.Text("ModalConfirmation", "Title") == "Attack a friend?"));
            }
        }

        [Fact]
        public void TheLeaderSetsTheRelationToAnotherAllianceAndSeesWhoPaysItTribute()
        {
            using (var game = new Game())
            {
                game.OpenKnightsAsLeader();

                // Two outgoing demands, of which only Foxes has accepted. The title counts just
                // that one, "1/20", and Oxen is not listed.
                game.Answer("blackmailingRelations", Game.Event("BlackmailingRelations", "[{\"Id\":\"b3\",\"Kind\":\"out\",\"AllianceId\":8,\"Label\":\"[FX] Foxes\",\"Tax\":5,\"Accepted\":true},"
                    + "{\"Id\":\"b4\",\"Kind\":\"out\",\"AllianceId\":6,\"Label\":\"[OX] Oxen\",\"Tax\":5,\"Accepted\":false}]"));
                game.Tap("DetailDiplomacyTabButton");
                JObject relations = game.Request("blackmailingRelations");
                Assert.Equal(7, (long)relations["allianceId"]);
                Assert.True((bool)relations["out"]);
                Assert.True(Game.Until(() => Game.Text("BlackmailedList", "TitleLabel") == "Alliances paying tribute: 1/20"));
                Assert.Equal("[FX] Foxes (5%)", Game.Text("BlackmailedList", "BlackmailedEntry(Clone)"));

                var status = Game.Shown("DiplomacyStatus").GetComponent<UIPopupList>();
                // Knights has no relation to the own alliance yet, so the popup starts at
                // "Neutral". Setting "Friend" sends diplomacyEdit for Knights' Id 7 right away.
                Assert.Equal("Neutral", status.value);
                status.value = "Friend";
                JObject edit = game.Request("diplomacyEdit");
                Assert.Equal(7, (long)edit["id"]);
                Assert.Equal((int)DiplomacyStatusType.FRIEND, (int)edit["status"]);
                Assert.True(Game.Noted("The alliance is now a friend."));
            }
        }

        [Fact]
        public void TheIncomingTributeLogShowsTheDealsThenTheDepositsByWeek()
        {
            using (var game = new Game())
            {
                game.OpenOwnAlliance("LEADER");
                game.Tap("TributeTabButton");
                // Each log row has a week offset D, a label L and resource amounts R. Foxes is at
                // D 0, Wolves at D 1 and Oxen at D 3.
                game.Answer("blackmailingDepositLog", Game.Event("BlackmailingDepositLog", "{\"Incoming\":true,\"Log\":[{\"D\":[1],\"I\":2,\"L\":\"[WO] Wolves\",\"R\":[50,0,0,0,0]},"
                    + "{\"D\":[0],\"I\":1,\"L\":\"[FX] Foxes\",\"R\":[100,0,0,0,0]},{\"D\":[3],\"I\":3,\"L\":\"[OX] Oxen\",\"R\":[9,0,0,0,0]}]}"));
                game.Answer("blackmailingRelations", Game.Event("BlackmailingRelations", "[{\"Id\":\"b1\",\"Kind\":\"in\",\"AllianceId\":9,\"Label\":\"[WO] Wolves\",\"Tax\":10,\"Accepted\":true}]"));
                game.Tap("IncomingDetailsButton");
                Assert.True((bool)game.Request("blackmailingDepositLog")["incoming"]);
                // Six rows: the deals header, the accepted Wolves deal, "This week" with Foxes,
                // and "Last week" with Wolves.
                Assert.True(Game.Until(() => Game.Shown("LogsTable").transform.childCount == 6));
                Assert.Equal("Tribute received", Game.Text("BlackmailingLogsView", "LogsTitle"));
                // Only labels named LogHeader(Clone), Label or Title are compared. The expected
                // list has no Oxen, whose entry is at D 3.
                Assert.Equal(new[] { "Deals", "[WO] Wolves (10%) accepted", "This week", "[FX] Foxes", "Last week", "[WO] Wolves" },
                    Game.Shown("LogsTable").GetComponentsInChildren<UILabel>().Where(l => l.name == "LogHeader(Clone)" || l.name == "Label" || l.name == "Title").Select(l => l.text));
                // Type1 shows 100, the first amount of the Foxes entry, whose row is the first of
                // these labels in the table.
                Assert.Equal("100", Game.Text("LogsTable", "Type1"));
            }
        }
    }
}
