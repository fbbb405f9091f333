using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    // The test's part of Unity: a clean engine, preferences in a temporary folder, static
    // message events cleared between tests, a stand-in server, and the frame loop stepped until
    // a condition holds.
    public sealed class TestHost : IDisposable
    {
        public readonly Server Server = new Server();
        private readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public TestHost()
        {
            Reset();
            Directory.CreateDirectory(prefsFolder);
            Application.persistentDataPath = prefsFolder;
            PlayerPrefs.DeleteAll();
            Server.Start(0);
        }

        public static void Reset()
        {
            EngineLoop.Reset();
            foreach (Type type in typeof(GameApi).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
                        field.SetValue(null, null);
                }
            }
        }

        // The start's sequence: the scenes the start registers, the server setting pointed at the
        // test's server, the first scene loaded, frames run until GameMain is loaded after login.
        public void StartGame()
        {
            Start.Scenes.Register();
            PlayerPrefs.SetString("host", "127.0.0.1");
            PlayerPrefs.SetInt("port", Server.Port);
            SceneManager.LoadScene(0);
            if (!Run(() => SceneManager.GetActiveScene().name == "GameMain" && GameApi.Instance != null && GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN, 5000))
                throw new InvalidOperationException("the game did not reach GameMain logged in");
        }

        public static bool Run(Func<bool> condition, int frames = 2000)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                EngineLoop.Step();
                Thread.Sleep(1);
            }
            return condition();
        }

        public void Dispose()
        {
            Reset();
            Server.Stop();
            try { Directory.Delete(prefsFolder, true); } catch (IOException) { }
        }
    }
}
