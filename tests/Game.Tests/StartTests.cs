/*
 * Runs a fresh start, which signs up, then a second start in the same host, which must log in with
 * the token kept in the preferences.
 */
using CALTAVIA.Network.Messages;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class StartTests
    {
        [Fact]
        public void FreshInstallSignsUpAndASecondStartLogsInWithTheStoredToken()
        {
            using (var host = new TestHost())
            {
                int signups = 0;
                Signup.OnEvent += data => signups++;
                host.StartGame();
                Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
                Assert.Equal(1, signups);

                // Reset clears static delegates but keeps the preferences, so the handlers are
                // subscribed again and the token remains.
                TestHost.Reset();
                int logins = 0;
                Signup.OnEvent += data => signups++;
                Login.OnEvent += data => logins++;
                host.StartGame();
                Assert.Equal(1, signups);
                Assert.Equal(1, logins);
            }
        }
    }
}
