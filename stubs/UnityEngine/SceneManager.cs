// Stand-in for UnityEngine.SceneManagement: a scene is what the host registered for its name
// (SceneManager.RegisterScene, stand-in only; build indexes follow the registration order). Loading
// destroys the root objects of the loaded scenes (except DontDestroyOnLoad ones) and runs the builder
// through EngineLoop.Build. LoadScene inside a frame takes effect at the end of that frame (at once
// outside a frame); LoadSceneAsync completes on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName;

        public string name { get { return sceneName; } }

        public int buildIndex { get { return SceneManager.IndexOf(sceneName); } }

        public bool isLoaded { get { return sceneName != null && SceneManager.Loaded.Contains(sceneName); } }

        public string path { get { return sceneName == null ? null : "Assets/Scenes/" + sceneName + ".unity"; } }

        public bool IsValid() { return sceneName != null; }

        public GameObject[] GetRootGameObjects()
        {
            var n = sceneName;
            return EngineLoop.Objects.Where(go => go.transform.parent == null && go.sceneName == n && !go.keepOnLoad).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly List<string> Loaded = new List<string>();
        private static readonly List<KeyValuePair<AsyncOperation, Action>> queued = new List<KeyValuePair<AsyncOperation, Action>>();
        internal static string ActiveName;
        internal static float LoadedAt;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return Loaded.Count; } }

        public static int sceneCountInBuildSettings { get { return scenes.Count; } }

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
            ActiveName = null;
            LoadedAt = 0;
        }

        public static Scene GetActiveScene() { return new Scene { sceneName = ActiveName }; }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { sceneName = IndexOf(name) >= 0 || Loaded.Contains(name) ? name : null };
        }

        public static Scene GetSceneByBuildIndex(int index)
        {
            return new Scene { sceneName = index >= 0 && index < scenes.Count ? scenes[index].Key : null };
        }

        public static void LoadScene(int index) { LoadScene(index, LoadSceneMode.Single); }

        public static void LoadScene(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            LoadScene(scenes[index].Key, mode);
        }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }

        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!Known(name)) return;
            if (EngineLoop.InFrame) queued.Add(new KeyValuePair<AsyncOperation, Action>(null, () => Load(name, mode)));
            else Load(name, mode);
        }

        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(index >= 0 && index < scenes.Count ? scenes[index].Key : "#" + index); }

        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!Known(name)) return null;
            var op = new AsyncOperation();
            op.requested = EngineLoop.frameCount;
            op.prog = 0.1f;
            queued.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(name, mode)));
            return op;
        }

        public static bool UnloadScene(string name)
        {
            if (!Loaded.Contains(name)) return false;
            foreach (var go in new Scene { sceneName = name }.GetRootGameObjects()) go.DestroyNow();
            Loaded.Remove(name);
            if (ActiveName == name) ActiveName = Loaded.LastOrDefault();
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            UnloadScene(name);
            op.Finish();
            return op;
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

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineLoop.Objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
                Loaded.Clear();
            }
            Loaded.Remove(name);
            Loaded.Add(name);
            ActiveName = name;
            LoadedAt = EngineLoop.time;
            var build = scenes[IndexOf(name)].Value;
            if (build != null) EngineLoop.Build(build);
            int index = IndexOf(name);
            foreach (var b in EngineLoop.Behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.owner.activeInHierarchy) EngineLoop.Call(b, "OnLevelWasLoaded", index, true);
            sceneLoaded?.Invoke(GetActiveScene(), mode);
        }
    }
}
