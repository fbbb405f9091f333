using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    // Unity's part of the scenes: each builder adds the root objects the scene file would hold.
    // Index 0 is the scene the app opens with; index 1 the authentication scene the client returns
    // to after a logout (UIViewManager loads scene 1); both hold the same objects.
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterScene("StartUp", BuildLoading);
            SceneManager.RegisterScene("LoadingScreenRelease", BuildLoading);
            SceneManager.RegisterScene("GameMain", BuildGameMain);
        }

        public static void BuildLoading()
        {
            new GameObject("StartUp").AddComponent<StartUp>();
            new GameObject("LoadingScreen").AddComponent<UILoadingScreenProgress>();
            var platform = new GameObject("ClientPlatform");
            platform.AddComponent<GoogleReceiptManager>();
            platform.AddComponent<ClientPlatform>();
            var storage = new GameObject("CredentialStorage").AddComponent<CredentialStorage_Garnetec>();
            new GameObject("UrlHandler").AddComponent<FFUrlHandler>();
            var authentication = new GameObject("GameAuthentication").AddComponent<GameAuthentication>();
            authentication.CredentialProvider = new CredentialStorage[] { storage };
            authentication.ServerConfiguration = new FFServerConfiguration();
            authentication.ApiPrefab = EngineLoop.Prefab(() =>
            {
                var api = new GameObject("GameApi");
                api.AddComponent<GameApi>();
                api.AddComponent<FFClientConnection>();
                return api;
            });
        }

        public static void BuildGameMain()
        {
            new GameObject("UI Root").AddComponent<UIRoot>();
            new GameObject("UIViewManager").AddComponent<UIViewManager>();
        }
    }
}
