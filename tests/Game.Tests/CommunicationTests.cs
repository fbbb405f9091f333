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
        const string Vito = "{\"Id\":77,\"Label\":\"Vito\",\"AllianceName\":\"Famiglia\",\"AllianceId\":5,\"AllianceRole\":\"ASSISTANT\"}";
        const string AttackReport = "{\"Id\":\"r1\",\"Subject\":\"attacker\",\"Created\":1,\"Unread\":true,\"Won\":true,"
            + "\"AttackerReport\":{\"Name\":\"Me\",\"X\":10,\"Y\":20,\"Units\":100,\"UnitsKilled\":5},"
            + "\"DefenderReport\":{\"Name\":\"Carlo\",\"X\":30,\"Y\":40,\"Units\":50,\"UnitsKilled\":50}}";

        static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        static void Tap(string name)
        {
            TestHost.Run(() => false, 2);
            Assert.True(UICamera.Tap(Start.Player.Find(name)), "nothing to tap: " + name);
            TestHost.Run(() => false, 5);
        }

        static void Tap<T>(Func<T, bool> which) where T : Component
        {
            Assert.True(UICamera.Tap(UnityEngine.Object.FindObjectsOfType<T>().First(which).gameObject));
            TestHost.Run(() => false, 5);
        }

        static void Type(string name, string text)
        {
            var input = Start.Player.Find(name).GetComponent<UIInput>();
            input.value = text;
            input.Submit();
        }

        static bool Shows(string text)
        {
            return TestHost.Run(() => Start.Player.Screen().Contains(text), 200);
        }

        static void Push(TestHost host, string key, string data)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        static JObject Request(TestHost host, string action, int count = 1)
        {
            Assert.True(TestHost.Run(() => host.Server.Received(action).Length >= count, 200), "no request " + action);
            return (JObject)host.Server.Received(action)[count - 1]["Params"];
        }

        static void ChatMessage(TestHost host, string channel, string text)
        {
            Push(host, "ChatMessage", "{\"Channel\":\"" + channel + "\",\"Member\":" + Vito + ",\"Message\":\"" + text + "\",\"Time\":" + Now + "}");
        }

        static void JoinAlliance(TestHost host)
        {
            Push(host, "AllianceJoined", "{\"Id\":5,\"Name\":\"Famiglia\",\"Role\":\"LEADER\"}");
            Assert.True(TestHost.Run(() => GameApi.Instance.Alliance != null));
        }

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
                Push(host, "MessageBody", "{\"Id\":\"h1\",\"Body\":null}");
                Assert.True(Shows("TextLabel: Want a deal?"));

                Type("ReplyInput", "Sure.");
                JObject reply = Request(host, "sendMessageToPlayer");
                Assert.Equal("h1", (string)reply["headerId"]);
                Assert.Equal("Sure.", (string)reply["body"]);
            }
        }

        [Fact]
        public void MailToAPlayerNeedsSubjectAndTextAndIsSentFromTheChat()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                ChatMessage(host, "global", "write me");
                Tap("MainMenuButtonMessaging");
                Tap<UIChatEntry>(e => e.UserId == 77);
                Tap("SendMessageButton");
                Assert.True(Shows("ToLabel: Vito"));

                Type("MessageText", "Let us talk.");
                Tap("MessageSendButton");
                Assert.True(Shows("Please enter a subject and a text."));
                Assert.Empty(host.Server.Received("sendMessageToPlayer"));

                Tap("ButtonOkay");
                Type("MessageSubject", "Offer");
                Tap("MessageSendButton");
                JObject mail = Request(host, "sendMessageToPlayer");
                Assert.Equal(77, (long)mail["playerId"]);
                Assert.Equal("Offer", (string)mail["subject"]);
                Assert.True(Shows("Message sent."));
                Assert.True(TestHost.Run(() => UIView.ActiveViewForName("SendMessageDialog") == null));
            }
        }

        [Fact]
        public void BlockingAPlayerHidesTheirChatAndMailUntilUnblocked()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                ChatMessage(host, "global", "first");
                Tap("MainMenuButtonMessaging");
                Tap<UIChatEntry>(e => e.UserId == 77);
                Tap("BlockButton");
                Tap("ButtonConfirm");
                Assert.Equal("Vito", (string)Request(host, "addToBlacklist")["playerName"]);
                Assert.True(Shows("Vito is blocked."));

                Push(host, "Blacklist", "{\"Update\":true,\"Ids\":[77],\"Meta\":[{\"Date\":1,\"Name\":\"Vito\"}]}");
                Assert.True(TestHost.Run(() => GameApi.Instance.IsBlacklisted(77)));
                ChatMessage(host, "global", "second");
                Tap("TabMessages");
                Push(host, "MessageHeader", "{\"Header\":{\"Id\":\"h1\",\"Subject\":\"Spam\",\"Sender\":{\"Label\":\"Vito\",\"PlayerId\":77},\"Sent\":1,\"SourceType\":\"PLAYER\"}}");
                Tap("BlacklistButton");
                Assert.True(Shows("Name: Vito"));
                Assert.DoesNotContain("second", Start.Player.Screen());
                Assert.DoesNotContain("Spam", Start.Player.Screen());
                Assert.DoesNotContain(ChatClientManager.Instance.ChatMessageHistory["global"], m => m.Text == "second");

                Tap("UnblockButton");
                Assert.Equal(77, (long)Request(host, "removeFromBlacklist")["playerId"]);
                Assert.True(Shows("Vito is no longer blocked."));
                Push(host, "Blacklist", "{\"Update\":false,\"Ids\":[]}");
                Assert.True(TestHost.Run(() => !GameApi.Instance.IsBlacklisted(77) && !Start.Player.Screen().Contains("Name: Vito")));
            }
        }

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
                Assert.False(Start.Player.Find("ShareButton").GetComponent<UIButton>().isEnabled);

                Tap("MessagingClose");
                Assert.Equal("r1", (string)Request(host, "acknowledgeReports")["reportId"]);
                Assert.Equal(0, GameApi.Instance.UnreadReports);
            }
        }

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
                Assert.Equal("Carlo", (string)JObject.Parse((string)share["data"])["AdditionalInfo"]);
                Assert.False(Start.Player.Find("ShareButton").GetComponent<UIButton>().isEnabled);
                Tap("ReportDetailViewClose");
                Tap("TabAllianceChat");

                Push(host, "ChatEvent", "{\"Channel\":\"alliance\",\"Event\":\"share_report\",\"Values\":[\"tok-r1\"," + Newtonsoft.Json.JsonConvert.ToString((string)share["data"]) + ",\"Vito\",77],\"Time\":" + Now + "}");
                Assert.True(Shows("LabelTitle: Our attack on Carlo"));
                Tap("SharedReport(Clone)");
                Assert.Equal("tok-r1", (string)Request(host, "getForeignReport")["token"]);
                Push(host, "ForeignReport", "{\"Report\":" + AttackReport + "}");
                Assert.True(Shows("EnemyName: Carlo"));
                Assert.False(Start.Player.Find("ShareButton").GetComponent<UIButton>().isEnabled);
            }
        }
    }
}
