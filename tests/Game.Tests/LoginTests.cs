/*
 * Drives a GameApi end to end against a local test server: it connects, signs up for a token, logs
 * in with it and checks the player fields, then drops the link and expects a logged-out status.
 * Engine objects are built inside EngineLoop.Build, and every wait polls a condition through
 * TestHost.Run.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Being in the EngineLoop collection keeps xUnit from running this test in parallel with other
    /// tests that drive the same loop.
    /// </summary>
    [Collection("EngineLoop")]
    public class LoginTests
    {
        [Fact]
        public void SignupThenLoginFillsThePlayerAndADropLogsOut()
        {
            using (var host = new TestHost())
            {
                GameApi api = null;
                FFClientConnection connection = null;
                EngineLoop.Build(() =>
                {
                    var go = new GameObject("GameApi");
                    api = go.AddComponent<GameApi>();
                    connection = go.AddComponent<FFClientConnection>();
                });
                // Nullable, so null means no status has arrived yet. The drop must then turn true
                // into false, not just leave the value unset.
                bool? loggedIn = null;
                TestHost.Run(() => GameApi.Instance != null && api.Client != null);
                api.OnLoginStatus += status => loggedIn = status;
                connection.SetHost("127.0.0.1", host.Server.Port);
                connection.ShouldEstablish = true;
                Assert.True(TestHost.Run(() => api.Client.Connected));

                string token = null;
                CALTAVIA.Network.Messages.Signup.OnEvent += data => token = data.Data.Token;
                api.Signup("Tester");
                Assert.True(TestHost.Run(() => token != null));

                api.Login(token);
                Assert.True(TestHost.Run(() => loggedIn == true));
                Assert.Equal("Tester", api.PlayerName);
                Assert.Equal(10, api.PlayerCity.X);
                Assert.NotNull(api.Inventory);
                Assert.NotNull(api.Units);

                connection.SendRaw("quit");
                Assert.True(TestHost.Run(() => loggedIn == false));
            }
        }
    }
}
