using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CommunicationTests
    {
        static GameObject Find(string name)
        {
            return Start.Player.Find(name);
        }

        static void Tap(string name)
        {
            Assert.True(UICamera.Tap(Find(name)), "nothing to tap: " + name);
            TestHost.Run(() => false, 5);
        }

        static void Type(string name, string text)
        {
            var input = Find(name).GetComponent<UIInput>();
            input.value = text;
            input.Submit();
        }

        static string Screen()
        {
            return Start.Player.Screen();
        }

        static void Push(TestHost host, string key, string data)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        [Fact]
        public void ChatPostIsFilteredAndAPushedMessageShowsInTheGlobalTab()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonMessaging");
                Type("GlobalChatInput", "you idiot, hello");
                Assert.True(TestHost.Run(() => host.Server.Received("chatGlobal").Length == 1));
                Assert.Equal("you ###, hello", (string)host.Server.Received("chatGlobal")[0]["Params"]["message"]);

                Push(host, "ChatMessage", "{\"Channel\":\"global\",\"Member\":{\"Id\":77,\"Label\":\"Vito\",\"AllianceName\":\"Famiglia\",\"AllianceId\":5},\"Message\":\"hello there\",\"Time\":1}");
                Assert.True(TestHost.Run(() => Screen().Contains("hello there")));
                Assert.Contains("LabelName: Vito", Screen());
            }
        }
    }
}
