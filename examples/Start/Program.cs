using System;
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    // The start: the stand-in server on 127.0.0.1, the scenes, and the frame loop; the console
    // takes the player's part (see Player). Its arguments, both optional: the server's port, and
    // the deep link the app is opened with (e.g. game://reset/login), as Android hands it over;
    // "debug" starts the debug scene instead, against the server with TLS on port 5000.
    public static class Program
    {
        public static void Main(string[] args)
        {
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            bool debug = Array.IndexOf(args, "debug") >= 0;
            string port = Array.Find(args, a => !a.Contains("://") && a != "debug");
            Application.absoluteURL = Array.Find(args, a => a.Contains("://")) ?? string.Empty;
            var server = new GameServer.Server(debug ? X509Certificate2.CreateFromPemFile(System.IO.Path.Combine(Resources.Root, "..", "..", "stubs", "GameServer", "server.pem")) : null);
            server.Start(debug ? 5000 : port != null ? int.Parse(port) : 7000);
            if (debug) Console.WriteLine("debug: the stand-in server on 127.0.0.1:" + server.Port + " (TLS)");
            var accounts = new WebAccountService.Service();
            accounts.Start(new Uri(ClientPlatform.RuntimeConfig.GarnetecConnect.BaseUrl).Port);
            if (port != null)
            {
                PlayerPrefs.SetString("host", "127.0.0.1");
                PlayerPrefs.SetInt("port", server.Port);
            }

            var input = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) input.Add(line);
                input.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            if (debug) Scenes.RegisterDebug();
            else Scenes.Register();
            SceneManager.LoadScene(0);
            while (!input.IsCompleted)
            {
                string command;
                while (input.TryTake(out command)) Player.Execute(command, server);
                EngineLoop.Step();
                Thread.Sleep(33);
            }
            server.Stop();
            accounts.Stop();
        }
    }
}
