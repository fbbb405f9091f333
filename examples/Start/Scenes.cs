/*
 * Maps three scene names to builders: both loading-type scenes use BuildLoading, and GameMain is
 * built from the UI root down. Each game part's partial builder runs on the same root in a fixed
 * order, and the UIViewManager object is added under the root last. A part whose file gives no
 * body for its partial method adds nothing, since C# drops calls to partial methods that have no
 * implementation.
 */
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
            var startUp = new GameObject("StartUp");
            startUp.AddComponent<StartUp>();
            startUp.AddComponent<AppsFlyerInit>();
            startUp.AddComponent<ApplicationFps>().TargetFps = 30;
            var bundles = new GameObject("AssetBundles");
            bundles.AddComponent<DontDestroy>();
            var bundleManager = bundles.AddComponent<FFAssetBundleManager>();
            // The bundle base URL is the absolute URI of the streaming-assets folder, so a local
            // path becomes a file URI; the media bundle is the only main bundle.
            bundleManager.BaseUrl = new System.Uri(Application.streamingAssetsPath).AbsoluteUri;
            bundleManager.MainBundles = new[] { new DownloadBundleEntry { Id = "media", FileName = "media", DisplayName = "Media", Version = 1 } };
            new GameObject("LoadingScreen").AddComponent<UILoadingScreenProgress>();
            var platform = new GameObject("ClientPlatform");
            platform.AddComponent<GoogleReceiptManager>();
            platform.AddComponent<ClientPlatform>();
            var storage = new GameObject("CredentialStorage").AddComponent<CredentialStorage_Garnetec>();
            new GameObject("UrlHandler").AddComponent<FFUrlHandler>();
            var authentication = new GameObject("GameAuthentication").AddComponent<GameAuthentication>();
            // The authentication has a single credential provider, the credential storage made
            // above.
            authentication.CredentialProvider = new CredentialStorage[] { storage };
            authentication.ServerConfiguration = new FFServerConfiguration();
            // Each API instance made from this prefab is one object holding both GameApi and
            // FFClientConnection.
            authentication.ApiPrefab = EngineLoop.Prefab(() =>
            {
                var api = new GameObject("GameApi");
                api.AddComponent<GameApi>();
                api.AddComponent<FFClientConnection>();
                return api;
            });
            BuildAccountLoading(authentication.gameObject);
        }

        // GameMain's root objects; each part of the game adds its own in the partial method of
        // its file (Scenes.<Part>.cs).
        public static void BuildGameMain()
        {
            var uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            BuildCore(uiRoot);
            BuildBase(uiRoot);
            BuildHero(uiRoot);
            BuildEconomy(uiRoot);
            BuildWorldMap(uiRoot);
            BuildAlliance(uiRoot);
            BuildCommunication(uiRoot);
            BuildProgression(uiRoot);
            BuildAccount(uiRoot);
            // The view manager's object is parented to the UI root first because Transform.Find on
            // the next line searches only the root's children by name. It is made after every
            // part's builder has run.
            new GameObject("UIViewManager").transform.SetParent(uiRoot.transform);
            uiRoot.transform.Find("UIViewManager").gameObject.AddComponent<UIViewManager>();
        }

        static partial void BuildCore(GameObject uiRoot);
        static partial void BuildBase(GameObject uiRoot);
        static partial void BuildHero(GameObject uiRoot);
        static partial void BuildEconomy(GameObject uiRoot);
        static partial void BuildWorldMap(GameObject uiRoot);
        static partial void BuildAlliance(GameObject uiRoot);
        static partial void BuildCommunication(GameObject uiRoot);
        static partial void BuildProgression(GameObject uiRoot);
        static partial void BuildAccount(GameObject uiRoot);
    }
}
