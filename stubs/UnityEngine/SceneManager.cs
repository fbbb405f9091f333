// Stand-in for UnityEngine.SceneManagement: a scene is what the host registered for its name
// (SceneManager.RegisterScene(name, build), stand-in only; build indexes follow the registration order,
// registering a name again replaces its builder). Loading destroys the root objects of the loaded scene
// (except DontDestroyOnLoad ones), then runs the builder through EngineLoop.Build and sends
// OnLevelWasLoaded(index). LoadScene inside a frame takes effect at the end of that frame (at once
// outside a frame); LoadSceneAsync completes at the end of the next frame. An unregistered name logs
// Unity's error and loads nothing (LoadSceneAsync returns null).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;

        public string name { get { return sceneName; } }

        public int buildIndex { get { return SceneManager.IndexOf(sceneName); } }

        public bool isLoaded { get { return sceneName != null && SceneManager.Loaded.Contains(sceneName); } }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly List<string> Loaded = new List<string>();
        private static readonly List<KeyValuePair<AsyncOperation, Action>> queued = new List<KeyValuePair<AsyncOperation, Action>>();
        internal static string ActiveName = "";

        public static void RegisterScene(string name, Action build)
        {
            int i = IndexOf(name);
            if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
            else scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int IndexOf(string name) { return scenes.FindIndex(s => s.Key == name); }

        internal static void Clear()
        {
            scenes.Clear();
            Loaded.Clear();
            queued.Clear();
            ActiveName = "";
        }

        public static Scene GetActiveScene() { return new Scene { sceneName = ActiveName }; }

        public static Scene GetSceneByName(string name)
        {
            // Unity's GetSceneByName searches only loaded scenes; here a registered scene that is
            // not loaded also keeps its name, with isLoaded false.
            return new Scene { sceneName = IndexOf(name) >= 0 || Loaded.Contains(name) ? name : null };
        }

        public static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            LoadScene(scenes[index].Key);
        }

        public static void LoadScene(string name)
        {
            if (!Known(name)) return;
            if (EngineLoop.InFrame) queued.Add(new KeyValuePair<AsyncOperation, Action>(null, () => Load(name)));
            else Load(name);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!Known(name)) return null;
            var op = new AsyncOperation();
            op.requested = EngineLoop.frameCount;
            op.prog = 0.1f;
            queued.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(name)));
            return op;
        }

        public static bool UnloadScene(string name)
        {
            if (!Loaded.Contains(name)) return false;
            foreach (var go in Roots(name)) go.DestroyNow();
            Loaded.Remove(name);
            if (ActiveName == name) ActiveName = Loaded.LastOrDefault() ?? "";
            return true;
        }

        private static GameObject[] Roots(string name)
        {
            return EngineLoop.Objects.Where(go => !go.destroyed && go.transform.parent == null && !go.keepOnLoad && (name == null || go.sceneName == name)).ToArray();
        }

        private static bool Known(string name)
        {
            if (IndexOf(name) >= 0) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        internal static void EndOfFrame()
        {
            foreach (var q in queued.ToArray())
            {
                if (q.Key != null && q.Key.requested >= EngineLoop.frameCount) continue;
                queued.Remove(q);
                q.Value();
                q.Key?.Finish();
            }
        }

        private static void Load(string name)
        {
            foreach (var go in Roots(null)) go.DestroyNow();
            Loaded.Clear();
            Loaded.Add(name);
            ActiveName = name;
            int index = IndexOf(name);
            var build = scenes[index].Value;
            if (build != null) EngineLoop.Build(build);
            foreach (var b in EngineLoop.Behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.owner.activeInHierarchy) EngineLoop.Call(b, "OnLevelWasLoaded", index, true);
        }
    }
}
