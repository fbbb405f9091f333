/*
 * Plays chat, mail, blocking, reports, announcements, notifications and reward screens through the
 * bottom menu's messaging bar. Push here only sends an event. Each test waits for the result
 * itself, through Shows, TestHost.Run or Request, which polls until the client has sent the nth
 * request of an action and returns its Params object. Taps run a few frames before and after each
 * tap so the UI settles. Chat events are stamped with the real UTC clock, and the fixture chat
 * member is player 77 in alliance 5.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Chat, mail, blocked players, reports, notifications and rewards, played from the start:
    // the bottom menu's messaging button, the bar's tabs and the screens they open.
    [Collection("EngineLoop")]
    public class CommunicationTests
    {
        /// <summary>
        /// Serialized chat member used as the sender of every pushed chat message and channel join
        /// or leave.
        /// </summary>
        const string Vito = "{\"Id\":77,\"Label\":\"Vito\",\"AllianceName\":\"Famiglia\",\"AllianceId\":5,\"AllianceRole\":\"ASSISTANT\"}";
        /// <summary>
        /// An attack the player won. Its defender's name and coordinates appear in the list line,
        /// the detail view and the share payload.
        /// </summary>
        const string AttackReport = "{\"Id\":\"r1\",\"Subject\":\"attacker\",\"Created\":1,\"Unread\":true,\"Won\":true,"
            + "\"AttackerReport\":{\"Name\":\"Me\",\"X\":10,\"Y\":20,\"Units\":100,\"UnitsKilled\":5},"
            + "\"DefenderReport\":{\"Name\":\"Carlo\",\"X\":30,\"Y\":40,\"Units\":50,\"UnitsKilled\":50}}";

        // A fresh start: the bar's static state does not outlive the app.
        public CommunicationTests()
        {
            // Resetting this static bar flag keeps a test from starting with the messaging bar
            // already marked visible.
            UIMessagingToggleButton.Visible = false;
        }

        static long Now
        {
            // Uses the real UTC clock in milliseconds, not the server time.
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        static void Tap(string name)
        {
            // Looks the object up once, without waiting; callers wait with Shows or TestHost.Run
            // first.
            Tap(Start.Player.Find(name));
        }

        static void Tap(GameObject target)
        {
            // The predicate never holds, so each call runs its whole frame budget: 2 frames before
            // the tap lets pending updates land, and 5 after gives the tap's effects time to show.
            TestHost.Run(() => false, 2);
            Assert.True(UICamera.Tap(target), "nothing to tap: " + target);
            TestHost.Run(() => false, 5);
        }

        static UIUserInteractionMenu UserMenu
        {
            get { return UIViewManager.Instance.UserInteractionMenu.GetComponent<UIUserInteractionMenu>(); }
        }

        static void Tap<T>(Func<T, bool> which) where T : Component
        {
            T target = null;
            // Target is set inside the predicate, so the wait ends on the first matching component
            // Unity still reports as active.
            Assert.True(TestHost.Run(() => (target = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(which)) != null), "nothing to tap: " + typeof(T).Name);
            Tap(target.gameObject);
        }

        static void Type(string name, string text)
        {
            var input = Start.Player.Find(name).GetComponent<UIInput>();
            // Submit sends the input as pressing enter would, which is what posts chat lines and
            // replies.
            input.value = text;
            input.Submit();
        }

        static bool Shows(string text)
        {
            // Screen() is the player's text dump of visible labels as "Name: text" lines, so
            // callers match label name and text together.
            return TestHost.Run(() => Start.Player.Screen().Contains(text));
        }

        static void Push(TestHost host, string key, string data)
        {
            // Unlike the base tests' Push, this does not wait for the event to be handled.
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        static JObject Request(TestHost host, string action, int count = 1)
        {
            // The index is 1-based, so count 2 returns the second request of that action.
            Assert.True(TestHost.Run(() => host.Server.Received(action).Length >= count), "no request " + action);
            return (JObject)host.Server.Received(action)[count - 1]["Params"];
        }

        static void ChatMessage(TestHost host, string channel, string text)
        {
            // The text is placed inside a JSON string without escaping, so it must not contain
            // quotes or backslashes.
            Push(host, "ChatMessage", "{\"Channel\":\"" + channel + "\",\"Member\":" + Vito + ",\"Message\":\"" + text + "\",\"Time\":" + Now + "}");
        }

        static void JoinAlliance(TestHost host)
        {
            // The alliance id matches the fixture member's AllianceId, and the player joins as
            // leader.
            Push(host, "AllianceJoined", "{\"Id\":5,\"Name\":\"[FAM] Famiglia\",\"Role\":\"LEADER\"}");
            Assert.True(TestHost.Run(() => GameApi.Instance.Alliance != null));
        }

        /// <summary>
        /// The chat filter masks a word in the posted line ("idiot" becomes "###"). A pushed global
        /// message shows with its sender's name below the welcome line.
        /// </summary>
        [Fact]
        public void ChatPostIsFilteredAndAPushedMessageShowsInTheGlobalTab()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonMessaging");
                Type("GlobalChatInput", "you idiot, hello");
                Assert.Equal("you ###, hello", (string)Request(host, "chatGlobal")["message"]);

                ChatMessage(host, "global", "hello there");
                Assert.True(Shows("LabelTextMessage: hello there"));
                Assert.Contains("LabelName: Vito", Start.Player.Screen());
                Assert.Contains("Welcome to the global chat.", Start.Player.Screen());
            }
        }

        /// <summary>
        /// Opening the messages tab fetches headers. Tapping a header requests its bodies with
        /// acknowledge set, and a reply from that view answers the same header.
        /// </summary>
        [Fact]
        public void MailHeaderOpensItsBodiesAndAReplyAnswersThatHeader()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonMessaging");
                Tap("TabMessages");
                Request(host, "getMessageHeaders");
                Push(host, "MessageHeader", "{\"Header\":{\"Id\":\"h1\",\"MessageId\":\"m1\",\"Subject\":\"Deal?\",\"Sender\":{\"Label\":\"Vito\",\"PlayerId\":77},\"Sent\":1,\"Read\":0,\"SourceType\":\"PLAYER\"}}");
                Assert.True(Shows("SubjectLabel: Deal?"));

                Tap("MessageHeader(Clone)");
                JObject bodies = Request(host, "getMessageBodies");
                Assert.Equal("h1", (string)bodies["headerId"]);
                Assert.True((bool)bodies["acknowledge"]);
                Push(host, "MessageBody", "{\"Id\":\"h1\",\"Body\":{\"Id\":\"m1\",\"Body\":\"Want a deal?\",\"Sender\":{\"Label\":\"Vito\",\"PlayerId\":77},\"Sent\":1}}");
                // A second body event with a null body follows, and the first body's text must
                // still show.
                Push(host, "MessageBody", "{\"Id\":\"h1\",\"Body\":null}");
                Assert.True(Shows("TextLabel: Want a deal?"));

                Type("ReplyInput", "Sure.");
                JObject reply = Request(host, "sendMessageToPlayer");
                Assert.Equal("h1", (string)reply["headerId"]);
                Assert.Equal("Sure.", (string)reply["body"]);
            }
        }

        /// <summary>
        /// Starts mail from the sender's chat entry. Sending with no subject shows a notice and
        /// sends nothing; once a subject is added the mail goes to player 77.
        /// </summary>
        [Fact]
        public void MailToAPlayerNeedsSubjectAndTextAndIsSentFromTheChat()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                ChatMessage(host, "global", "write me");
                Tap("MainMenuButtonMessaging");
                Tap<UIChatEntry>(e => e.UserId == 77);
                Tap(UserMenu.SendMessageButton);
                Assert.True(Shows("ToLabel: Vito"));

                Type("MessageText", "Let us talk.");
                Tap("MessageSendButton");
                // The validation notice blocks the request, so no sendMessageToPlayer has been
                // recorded yet.
                Assert.True(Shows("Please enter a subject and a text."));
                Assert.Empty(host.Server.Received("sendMessageToPlayer"));

                Tap("ButtonOkay");
                Type("MessageSubject", "Offer");
                Tap("MessageSendButton");
                JObject mail = Request(host, "sendMessageToPlayer");
                Assert.Equal(77, (long)mail["playerId"]);
                Assert.Equal("Offer", (string)mail["subject"]);
                Assert.True(Shows("Message sent."));
                // After the success notice the send dialog closes.
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("SendMessageDialog") == null));
            }
        }

        /// <summary>
        /// Blocking asks the server. Only the later Blacklist event marks player 77 blocked, after
        /// which their chat and mail are hidden and left out of history until an update removes
        /// them.
        /// </summary>
        [Fact]
        public void BlockingAPlayerHidesTheirChatAndMailUntilUnblocked()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                ChatMessage(host, "global", "first");
                Tap("MainMenuButtonMessaging");
                Tap<UIChatEntry>(e => e.UserId == 77);
                Tap(UserMenu.BlockButton);
                Tap("ButtonConfirm");
                Assert.Equal("Vito", (string)Request(host, "addToBlacklist")["playerName"]);
                Assert.True(Shows("Vito is blocked."));

                Push(host, "Blacklist", "{\"Update\":true,\"Ids\":[77],\"Meta\":[{\"Date\":1,\"Name\":\"Vito\"}]}");
                // The block takes effect only when the Blacklist event arrives, not when the
                // request is sent.
                Assert.True(TestHost.Run(() => GameApi.Instance.IsBlacklisted(77)));
                ChatMessage(host, "global", "second");
                Tap("TabMessages");
                Push(host, "MessageHeader", "{\"Header\":{\"Id\":\"h1\",\"Subject\":\"Spam\",\"Sender\":{\"Label\":\"Vito\",\"PlayerId\":77},\"Sent\":1,\"SourceType\":\"PLAYER\"}}");
                Tap("BlacklistButton");
                Assert.True(Shows("Name: Vito"));
                Assert.DoesNotContain("second", Start.Player.Screen());
                Assert.DoesNotContain("Spam", Start.Player.Screen());
                // A message from a blocked player is not even stored in the channel history.
                Assert.DoesNotContain(ChatClientManager.Instance.ChatMessageHistory["global"], m => m.Text == "second");

                Tap("UnblockButton");
                Assert.Equal(77, (long)Request(host, "removeFromBlacklist")["playerId"]);
                Assert.True(Shows("Vito is no longer blocked."));
                // A Blacklist event with Update false and an empty id list clears the block, and
                // the entry leaves the list.
                Push(host, "Blacklist", "{\"Update\":false,\"Ids\":[]}");
                Assert.True(TestHost.Run(() => !GameApi.Instance.IsBlacklisted(77) && !Start.Player.Screen().Contains("Name: Vito")));
            }
        }

        /// <summary>
        /// The reports tab requests 30 reports and lists pushed ones by id. Tapping one opens its
        /// detail view, and closing the bar acknowledges it and clears the unread count.
        /// </summary>
        [Fact]
        public void ReportsAreListedOpenInTheDetailViewAndAreAcknowledgedWhenTheTabCloses()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonMessaging");
                Tap("TabReports");
                Assert.Equal(30, (int)Request(host, "getReports")["limit"]);
                Push(host, "ReportAdded", "{\"IsNew\":false,\"Report\":" + AttackReport + "}");
                Push(host, "ReportAdded", "{\"IsNew\":false,\"Report\":{\"Id\":\"r0\",\"Subject\":\"trade\",\"Created\":0,\"Unread\":true,\"TradeTarget\":{\"Name\":\"Vito\",\"X\":3,\"Y\":4}}}");
                Assert.True(Shows("Victory against Carlo at X:30 Y:40 S:1"));

                Tap("r1");
                Assert.True(Shows("[ReportDetailView]"));
                Assert.Contains("VictoryObject: Victory", Start.Player.Screen());
                Assert.Contains("EnemyName: Carlo (X:30 Y:40 S:1)", Start.Player.Screen());
                // Without an alliance, sharing is disabled.
                Assert.False(Start.Player.Find("ShareButton").GetComponent<UIButton>().isEnabled);

                Tap("MessagingClose");
                Assert.Equal("r1", (string)Request(host, "acknowledgeReports")["reportId"]);
                Assert.Equal(0, GameApi.Instance.UnreadReports);
            }
        }

        /// <summary>
        /// Shares an own report to the alliance, then opens the same report as a foreign one from
        /// the alliance chat, through the share token.
        /// </summary>
        [Fact]
        public void OwnReportIsSharedToTheAllianceAndASharedReportOpensAsAForeignOne()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                JoinAlliance(host);
                Tap("MainMenuButtonMessaging");
                Tap("TabReports");
                Push(host, "ReportAdded", "{\"IsNew\":false,\"Report\":" + AttackReport + "}");
                Assert.True(TestHost.Run(() => Start.Player.Find("r1") != null));
                Tap("r1");
                Tap("ShareButton");
                Tap("ButtonConfirm");
                JObject share = Request(host, "shareForeignReport");
                Assert.Equal("r1", (string)share["reportId"]);
                Assert.Equal("alliance", (string)share["channelName"]);
                // The share data is itself a JSON string, and its AdditionalInfo carries the
                // defender's name.
                Assert.Equal("Carlo", (string)JObject.Parse((string)share["data"])["AdditionalInfo"]);
                // After sharing, the button is disabled so the report is not shared twice.
                Assert.False(Start.Player.Find("ShareButton").GetComponent<UIButton>().isEnabled);
                Tap("ReportDetailViewClose");
                Tap("TabAllianceChat");

                // JsonConvert.ToString re-encodes the share data as a quoted, escaped JSON string
                // value. The chat event's values are the token, that data, the sharer's name and
                // the sharer's id.
                Push(host, "ChatEvent", "{\"Channel\":\"alliance\",\"Event\":\"share_report\",\"Values\":[\"tok-r1\"," + Newtonsoft.Json.JsonConvert.ToString((string)share["data"]) + ",\"Vito\",77],\"Time\":" + Now + "}");
                Assert.True(Shows("LabelTitle: Our attack on Carlo"));
                Tap("SharedReport(Clone)");
                Assert.Equal("tok-r1", (string)Request(host, "getForeignReport")["token"]);
                Push(host, "ForeignReport", "{\"Report\":" + AttackReport + "}");
                Assert.True(Shows("EnemyName: Carlo"));
                // A foreign report opens with sharing disabled.
                Assert.False(Start.Player.Find("ShareButton").GetComponent<UIButton>().isEnabled);
            }
        }
        /// <summary>
        /// On start the client registers for server notifications with disabled set to true. A
        /// present reward opens the rewards screen, and a new mail shows a notice and counts as
        /// unread.
        /// </summary>
        [Fact]
        public void PushIsRegisteredAndRewardsAndNewMailAreShown()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                JObject push = Request(host, "registerServerNotifications");
                Assert.Equal("google", (string)push["type"]);
                Assert.True((bool)push["disabled"]);

                Push(host, "RewardsReceived", "{\"Type\":\"presentClaimed\",\"Args\":[],\"Rewards\":[{\"Type\":\"RESOURCE\",\"Key\":\"CREDITS\",\"Value\":20}]}");
                Assert.True(Shows("[RewardsScreen]"));
                Assert.True(Shows("Title: Present received"));
                // CREDITS rewards are shown as gold.
                Assert.Contains("SingleRewardLabel: 20 gold", Start.Player.Screen());
                Tap("RewardsScreenClose");

                Push(host, "MessageReceived", "{\"Alliance\":false,\"Id\":\"h3\",\"Sender\":\"Vito\",\"Subject\":\"Hi\"}");
                Assert.True(Shows("New message from Vito: Hi"));
                Assert.Equal(1, GameApi.Instance.UnreadMessages);
            }
        }

        /// <summary>
        /// The reward kind picks the title and layout. A format in Args gets its value inserted, no
        /// rewards shows a notice, and several rewards switch to the list layout.
        /// </summary>
        [Fact]
        public void RewardTitlesAndLayoutsFollowTheRewardKind()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // Args[2] is a format string and Args[3] fills it: "Day {0} present" with 3 gives
                // "Day 3 present".
                Push(host, "RewardsReceived", "{\"Type\":\"presentClaimed\",\"Args\":[\"daily\",null,\"Day {0} present\",3],\"Rewards\":[]}");
                Assert.True(Shows("Title: Day 3 present"));
                Assert.Contains("SingleRewardLabel: No rewards this time.", Start.Player.Screen());
                Tap("RewardsScreenClose");

                Push(host, "RewardsReceived", "{\"Type\":\"presentClaimed\",\"Args\":[],\"Rewards\":[{\"Type\":\"RESOURCE\",\"Key\":\"CREDITS\",\"Value\":20},{\"Type\":\"MISC\",\"Key\":\"LOYALTY\",\"Value\":5}]}");
                Assert.True(Shows("NameLabel: gold"));
                Assert.Contains("ValueLabel: 20", Start.Player.Screen());
                // With two rewards the single-line label is not used.
                Assert.DoesNotContain("SingleRewardLabel", Start.Player.Screen());
                Tap("RewardsScreenClose");
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("RewardsScreen") == null));

                Push(host, "RewardsReceived", "{\"Type\":\"casinoItem\",\"Args\":[],\"Rewards\":[{\"Type\":\"RESOURCE\",\"Key\":\"CREDITS\",\"Value\":1}]}");
                Push(host, "RewardsReceived", "{\"Type\":\"AchievementClaimed\",\"Args\":[],\"Rewards\":[{\"Type\":\"RESOURCE\",\"Key\":\"TYPE_XP\",\"Value\":40}]}");
                Assert.True(Shows("40 XP"));
                // After a casino item and an achievement, the XP text shows but no rewards screen
                // is open.
                Assert.Null(UIView.ActiveViewForName("RewardsScreen"));
            }
        }
        /// <summary>
        /// Sends 27 global lines and one line to another channel. The history keeps the last 25
        /// global lines, and the other channel gets no entry.
        /// </summary>
        [Fact]
        public void ChatHistoryKeepsTheNewest25OfAChannel()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                for (int i = 1; i <= 27; i++) ChatMessage(host, "global", "message " + i);
                ChatMessage(host, "other", "elsewhere");
                Assert.True(TestHost.Run(() => ChatClientManager.Instance.ChatMessageHistory["global"].LastOrDefault()?.Text == "message 27"));
                Assert.Equal(25, ChatClientManager.Instance.ChatMessageHistory["global"].Count);
                // Dropping the oldest two of 27 leaves "message 3" first.
                Assert.Equal("message 3", ChatClientManager.Instance.ChatMessageHistory["global"][0].Text);
                Assert.False(ChatClientManager.Instance.ChatMessageHistory.ContainsKey("other"));
            }
        }

        /// <summary>
        /// The fixture member counts as online only while in the alliance channel. Leaving that
        /// channel or the alliance marks them offline, while the player is always reported online.
        /// </summary>
        [Fact]
        public void AllianceMembersShowOnlineWhileInTheAllianceChannel()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                JoinAlliance(host);
                Tap("MainMenuButtonMessaging");
                Tap("TabAllianceChat");
                Push(host, "ChatChannelJoined", "{\"Channel\":\"global\",\"Member\":" + Vito + ",\"Time\":1}");
                Push(host, "ChatChannelJoined", "{\"Channel\":\"alliance\",\"Member\":" + Vito + ",\"Time\":1}");
                Assert.True(Shows("OnlineStatus: Vito is now online."));
                Assert.True(GameApi.Instance.GetOnlineState(77));
                Assert.True(GameApi.Instance.GetOnlineState(GameApi.Instance.PlayerId));

                Push(host, "ChatChannelLeft", "{\"Channel\":\"alliance\",\"Member\":" + Vito + ",\"Time\":2}");
                Assert.True(Shows("OnlineStatus: Vito is now offline."));
                Assert.False(GameApi.Instance.GetOnlineState(77));

                Push(host, "ChatChannelJoined", "{\"Channel\":\"alliance\",\"Member\":" + Vito + ",\"Time\":3}");
                Assert.True(TestHost.Run(() => GameApi.Instance.GetOnlineState(77)));
                Push(host, "AllianceLeft", "{}");
                // After leaving the alliance the member is offline, and the alliance tab asks the
                // player to join one.
                Assert.True(TestHost.Run(() => !GameApi.Instance.GetOnlineState(77)));
                Assert.True(Shows("Join an alliance to chat with its members."));
            }
        }

        /// <summary>
        /// Admin notices in another language are left out of history. Recent ones in the player's
        /// language pop up, while the one stamped at time 1 is stored but not shown.
        /// </summary>
        [Fact]
        public void AdminNoticesShowOnlyInTheirLanguageAndPopUpWhileRecent()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "ChatEvent", "{\"Channel\":\"global\",\"Event\":\"adminMessage\",\"Values\":[\"Wartung\",\"de\",true],\"Time\":" + Now + "}");
                Push(host, "ChatEvent", "{\"Channel\":\"global\",\"Event\":\"adminMessage\",\"Values\":[\"Old notice\",\"en\",true],\"Time\":1}");
                Push(host, "ChatEvent", "{\"Channel\":\"global\",\"Event\":\"adminMessage\",\"Values\":[\"Restart at noon\",\"en\",true],\"Time\":" + Now + "}");
                Assert.True(Shows("Restart at noon"));
                // Only the two English notices are stored, in arrival order.
                Assert.Equal(new[] { "Old notice", "Restart at noon" }, ChatClientManager.Instance.ChatMessageHistory["global"].Select(m => m.Text));
                Assert.DoesNotContain("Old notice", Start.Player.Screen());
            }
        }

        /// <summary>
        /// While the bar is closed, alliance lines and global lines naming the player (matched here
        /// in upper case) appear as previews. Opening the bar clears them, and lines that arrive
        /// while it is open do not preview later.
        /// </summary>
        [Fact]
        public void PreviewTickerShowsAllianceChatAndMentionsWhileTheBarIsClosed()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                JoinAlliance(host);
                ChatMessage(host, "alliance", "attack at dawn");
                ChatMessage(host, "global", "hey " + GameApi.Instance.PlayerName.ToUpper());
                ChatMessage(host, "global", "nobody meant");
                // Each preview is read as "name: preview text" so order and wording can be
                // compared.
                Func<string[]> previews = () => UnityEngine.Object.FindObjectsOfType<UIPreviewChatMessage>().Select(p => p.LabelName.text + ": " + p.LabelPreviewText.text).ToArray();
                Assert.True(TestHost.Run(() => previews().Length == 2));
                Assert.Equal(new[] { "Vito: attack at dawn", "Mention by Vito: \"hey " + GameApi.Instance.PlayerName.ToUpper() + "\"" }, previews());

                Tap("MainMenuButtonMessaging");
                Assert.True(TestHost.Run(() => previews().Length == 0));
                ChatMessage(host, "alliance", "while open");
                // The line sent while the bar is open is stored in history but gets no preview.
                Assert.True(TestHost.Run(() => ChatClientManager.Instance.ChatMessageHistory["alliance"].LastOrDefault()?.Text == "while open"));
                Tap("MessagingClose");
                ChatMessage(host, "alliance", "after closing");
                Assert.True(TestHost.Run(() => previews().Length == 1));
                Assert.Equal("Vito: after closing", previews()[0]);
            }
        }
        /// <summary>
        /// Alliance mail can go to the leaders. A pushed alliance header fetches its bodies without
        /// a tap, and its reply button answers the sender as player mail on that header.
        /// </summary>
        [Fact]
        public void AllianceMailGoesToTheLeadersAndIsAnsweredFromItsEntry()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                JoinAlliance(host);
                UIViewManager.Instance.SendAllianceMessage(true);
                // The recipient label reads the alliance's name without the bracketed tag it was
                // joined with.
                Assert.True(Shows("ToLabel: Leaders of Famiglia"));
                Type("MessageSubject", "War");
                Type("MessageText", "Who is in?");
                Tap("MessageSendButton");
                JObject mail = Request(host, "sendMessageToAlliance");
                Assert.True((bool)mail["toLeaders"]);
                Assert.Equal("Who is in?", (string)mail["body"]);

                Tap("MainMenuButtonMessaging");
                Tap("TabMessages");
                Push(host, "MessageHeader", "{\"Header\":{\"Id\":\"a1\",\"MessageId\":\"am1\",\"Subject\":\"Rally\",\"Sender\":{\"Label\":\"Vito\",\"PlayerId\":77},\"Sent\":1,\"SourceType\":\"ALLIANCE\"}}");
                // The first body request belongs to the alliance header, sent when the header
                // arrived.
                Assert.Equal("a1", (string)Request(host, "getMessageBodies", 1)["headerId"]);
                Push(host, "MessageBody", "{\"Id\":\"a1\",\"Body\":{\"Id\":\"am1\",\"Body\":\"Meet at the docks.\",\"Sender\":{\"Label\":\"Vito\",\"PlayerId\":77},\"Sent\":1}}");
                Assert.True(Shows("Body: Meet at the docks."));

                // The reply needs only a text; no subject is typed before sending.
                Tap("AllianceMessageReply");
                Assert.True(Shows("ToLabel: Vito"));
                Type("MessageText", "On my way.");
                Tap("MessageSendButton");
                JObject reply = Request(host, "sendMessageToPlayer");
                Assert.Equal("a1", (string)reply["headerId"]);
            }
        }

        /// <summary>
        /// A new report opens at once and is acknowledged by id, without the all flag. An older
        /// report opened from the list is acknowledged only when the bar closes, and then the
        /// unread count reaches 0.
        /// </summary>
        [Fact]
        public void NewReportsOpenAreAcknowledgedAndCountedUnread()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonMessaging");
                Tap("TabReports");
                Push(host, "UnreadReports", "{\"Count\":3}");
                Assert.True(TestHost.Run(() => GameApi.Instance.UnreadReports == 3));
                Push(host, "ReportAdded", "{\"IsNew\":true,\"Report\":" + AttackReport + "}");
                Assert.True(Shows("VictoryObject: Victory"));
                JObject ack = Request(host, "acknowledgeReports");
                Assert.Equal("r1", (string)ack["reportId"]);
                Assert.Null(ack["all"]);
                Tap("ReportDetailViewClose");

                Push(host, "ReportAdded", "{\"IsNew\":false,\"Report\":{\"Id\":\"r2\",\"Subject\":\"trade\",\"Created\":2,\"Unread\":true}}");
                Assert.True(TestHost.Run(() => Start.Player.Find("r2") != null));
                Tap("r2");
                // Opening r2 leaves the unread count at 2 until the bar closes.
                Assert.Equal(2, GameApi.Instance.UnreadReports);
                Tap("ReportDetailViewClose");
                Tap("MessagingClose");
                Assert.Equal("r2", (string)Request(host, "acknowledgeReports", 2)["reportId"]);
                Assert.Equal(0, GameApi.Instance.UnreadReports);
            }
        }

        /// <summary>
        /// Lists announcements with the later ValidFrom first. Opening an unread one acknowledges
        /// it once, and opening it again or opening an already read one sends nothing more.
        /// </summary>
        [Fact]
        public void AnnouncementsListNewestFirstAndAreAcknowledgedOnce()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "Announcement", "{\"Id\":3,\"Subject\":\"Welcome\",\"Message\":\"Have fun.\",\"Read\":true,\"ValidFrom\":1}");
                Push(host, "Announcement", "{\"Id\":4,\"Subject\":\"Maintenance\",\"Message\":\"Servers restart at noon.\",\"Read\":false,\"ValidFrom\":2}");
                Assert.True(TestHost.Run(() => GameApi.Instance.Announcements.Count == 2));
                Tap("MainMenuButtonMessaging");
                Tap("TabSupport");
                Assert.Equal(new[] { "Maintenance", "Welcome" }, UnityEngine.Object.FindObjectsOfType<UIAnnouncementHeaderEntry>().Select(e => e.SubjectLabel.text));

                Tap<UIAnnouncementHeaderEntry>(e => e.SubjectLabel.text == "Maintenance");
                Assert.True(Shows("BodyLabel: Servers restart at noon."));
                Assert.Equal(4, (long)Request(host, "acknowledgeAnnouncement")["id"]);
                Tap<UIAnnouncementHeaderEntry>(e => e.SubjectLabel.text == "Maintenance");
                Tap<UIAnnouncementHeaderEntry>(e => e.SubjectLabel.text == "Welcome");
                Assert.True(Shows("BodyLabel: Have fun."));
                // Exactly one acknowledgement, for id 4, across all three openings.
                Assert.Single(host.Server.Received("acknowledgeAnnouncement"));
            }
        }
        /// <summary>
        /// A shared map tile shows in the alliance chat with its coordinates, sharer and name.
        /// Tapping it switches to the world map and closes the messaging view.
        /// </summary>
        [Fact]
        public void SharedLocationShowsInTheAllianceChatAndOpensTheWorldMapThere()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                JoinAlliance(host);
                Tap("MainMenuButtonMessaging");
                Tap("TabAllianceChat");
                string tile = "{\"X\":30,\"Y\":40,\"Tile\":\"Enemy\",\"Name\":\"Carlo\",\"Level\":3,\"Value\":1200}";
                // The tile JSON is re-encoded as a string value. The event's values are that tile,
                // the sharer's name and the sharer's id.
                Push(host, "ChatEvent", "{\"Channel\":\"alliance\",\"Event\":\"share_coords\",\"Values\":[" + Newtonsoft.Json.JsonConvert.ToString(tile) + ",\"Vito\",77],\"Time\":" + Now + "}");
                Assert.True(Shows("LabelCoords: X:30 Y:40"));
                Assert.Contains("LabelAlliance: Shared by Vito", Start.Player.Screen());
                Assert.Contains("LabelName: Carlo", Start.Player.Screen());

                Tap("SharedLocation(Clone)");
                Assert.True(UISwitchMapView.Instance.IsWorldView);
                Assert.Null(UIView.ActiveViewForName("Messaging"));
            }
        }
    }
}
