using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    // The developers' debug scene, started with the argument "debug" instead of the game: the debug
    // client (GameApi with its connection to the TLS server on port 5000, and ConnectionTestUI, which
    // draws with OnGUI) and the TLS connection test (SecureTcpConnectionTest, localhost:5000).
    public static partial class Scenes
    {
        public static void RegisterDebug()
        {
            SceneManager.RegisterScene("ConnectionTest", BuildDebug);
        }

        public static void BuildDebug()
        {
            var api = new GameObject("GameApi");
            var gameApi = api.AddComponent<GameApi>();
            api.AddComponent<FFClientConnection>().DefaultPort = 5000;
            api.AddComponent<ConnectionTestUI>().Api = gameApi;
            new GameObject("SecureTcpConnectionTest").AddComponent<SecureTcpConnectionTest>();
        }
    }
}
