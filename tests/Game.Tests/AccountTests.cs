using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The account: the web account (sign-up, log-in, e-mail), the login picker after a logout,
    // linking and unlinking, account deletion, a broken login's wipe or support, URL commands,
    // the player's name, the settings, error reports, assets and the debug client.
    [Collection("EngineLoop")]
    public class AccountTests : IDisposable
    {
        private readonly WebAccountService.Service web = new WebAccountService.Service();

        public AccountTests()
        {
            web.Start(0);
            ClientPlatform.RuntimeConfig.GarnetecConnect.BaseUrl = web.Url;
        }

        public void Dispose()
        {
            web.Stop();
        }

        static void Tap(string name)
        {
            Assert.True(TestHost.Run(() => Start.Player.Find(name) != null, 100), "nothing to tap: " + name);
            Assert.True(UICamera.Tap(Start.Player.Find(name)));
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
            bool shown = TestHost.Run(() => Start.Player.Screen().Contains(text), 300);
            if (!shown) Console.WriteLine("SCREEN\n" + Start.Player.Screen());
            return shown;
        }

        static void Push(TestHost host, string key, string data)
        {
            host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"" + key + "\",\"Data\":" + data + "}");
        }

        static JObject Request(TestHost host, string action, int count = 1)
        {
            Assert.True(TestHost.Run(() => host.Server.Received(action).Length >= count, 300), "no request " + action);
            return (JObject)host.Server.Received(action)[count - 1]["Params"];
        }

        static string Token
        {
            get { return PlayerPrefs.GetString(CredentialStorage_Garnetec.CredentialKey); }
        }

        [Fact]
        public void SettingsSignUpToTheWebAccountLinkItAndChangeTheEmail()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonSettings");
                Assert.True(Shows("No e-mail account connected"));
                Tap("SettingsAccount");
                Assert.True(Shows("Connect your account to keep your progress safe."));

                Tap("SignupButton");
                Type("EmailInput", "vito@example.com");
                Type("PasswordInput", "secret1");
                Type("PasswordInput2", "secret1");
                Tap("SignupButton");
                string webToken = (string)Request(host, "garnetecConnect")["accessToken"];
                Assert.NotEmpty(webToken);

                Push(host, "GarnetecConnect", "{\"Token\":\"" + Token + "\",\"GarnetecId\":\"g1\"}");
                Assert.True(Shows("Your game is now connected to your e-mail account."));
                Tap("OkButton");
                Request(host, "garnetecProfile");
                Push(host, "GarnetecProfile", "{\"Id\":\"g1\",\"Email\":\"vito@example.com\"}");
                Assert.True(Shows("Connected as vito@example.com"));
                Assert.True(Shows("E-mail account connected"));

                Tap("ChangeButton");
                Type("EmailInput", "vito@famiglia.example");
                Tap("SubmitButton");
                Assert.True(Shows("We have sent a confirmation link to your new address."));
                Assert.Contains("change vito@example.com vito@famiglia.example", web.Mails);
            }
        }
    }
}
