// Stand-in for the game server: listens on 127.0.0.1, reads frames (4-byte big-endian length + UTF-8
// JSON), answers signup with a token (the player id in hex, a colon, a secret), login with the
// pushes the client waits for (Login with each field the client reads, region "de", the FFCONNECT and
// EQUIPMENT features on; LoginComplete), ping with Pong, every other request with a plain success,
// and pushes whatever message it is handed to every connected client, or to the client of the next
// request of an action before the reply to it; it keeps the requests it received (Received). It
// keeps no game rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        private readonly X509Certificate2 certificate;
        private readonly Dictionary<string, JObject> accounts = new Dictionary<string, JObject>();
        private readonly List<Stream> clients = new List<Stream>();
        private readonly List<JObject> received = new List<JObject>();
        private TcpListener listener;

        public Server(X509Certificate2 certificate = null)
        {
            this.certificate = certificate;
        }

        public int Port { get; private set; }

        private readonly List<KeyValuePair<string, JObject>> onRequest = new List<KeyValuePair<string, JObject>>();

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Dispose());
                clients.Clear();
            }
        }

        // The requests received so far with this action, oldest first.
        public JObject[] Received(string action)
        {
            lock (received)
            {
                return received.FindAll(r => (string)r["action"] == action).ToArray();
            }
        }

        // The parameters of each request received with that action, oldest first.
        public JObject[] Requests(string action)
        {
            return Array.ConvertAll(Received(action), r => r["Params"] as JObject ?? new JObject());
        }

        public void Push(string json)
        {
            JObject message = Parse(json, "not pushed");
            if (message == null)
            {
                return;
            }
            if (message["ServerTime"] == null)
            {
                message["ServerTime"] = Now();
            }
            lock (clients)
            {
                clients.ForEach(c => Send(c, message));
            }
        }

        // Pushes the message to the client that sends the next request of that action, before the
        // final reply to it, as the server answers a request with messages.
        public void PushOnRequest(string action, string json)
        {
            JObject message = Parse(json, "not queued");
            if (message == null)
            {
                return;
            }
            lock (onRequest)
            {
                onRequest.Add(new KeyValuePair<string, JObject>(action, message));
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient tcp)
        {
            Stream stream = tcp.GetStream();
            try
            {
                if (certificate != null)
                {
                    var ssl = new SslStream(stream);
                    ssl.AuthenticateAsServer(certificate);
                    stream = ssl;
                }
                lock (clients)
                {
                    clients.Add(stream);
                }
                Console.WriteLine("client connected");
                string text;
                while ((text = ReadFrame(stream)) != null && text != "quit")
                {
                    Console.WriteLine("<- " + text);
                    JObject request = JObject.Parse(text);
                    lock (received)
                    {
                        received.Add(request);
                    }
                    Answer(stream, request);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("client error: " + e.Message);
            }
            lock (clients)
            {
                clients.Remove(stream);
            }
            stream.Dispose();
            tcp.Close();
            Console.WriteLine("client disconnected");
        }

        private void Answer(Stream stream, JObject request)
        {
            string action = (string)request["action"];
            long count = (long?)request["messageCount"] ?? 0;
            JObject parameters = request["Params"] as JObject ?? new JObject();
            string error = null;
            if (action == "signup")
            {
                string token;
                lock (accounts)
                {
                    int id = accounts.Count + 1;
                    token = id.ToString("x") + ":" + Guid.NewGuid().ToString("N");
                    accounts[token] = new JObject { { "UserId", id }, { "UserName", (string)parameters["username"] ?? "Player" + id } };
                }
                Send(stream, Event("Signup", count, new JObject { { "Token", token } }));
            }
            else if (action == "login")
            {
                JObject account;
                lock (accounts)
                {
                    accounts.TryGetValue((string)parameters["token"] ?? "", out account);
                }
                if (account == null)
                {
                    error = "auth_invalid";
                }
                else
                {
                    Send(stream, Event("Login", count, LoginData(account)));
                    Send(stream, Event("LoginComplete", count, new JObject { { "ServerId", "local" }, { "WorldName", "Local" }, { "WorldId", 1 } }));
                }
            }
            else if (action == "ping")
            {
                Send(stream, Event("Pong", count, new JObject { { "ClientTime", parameters["clientTime"] } }));
            }
            lock (onRequest)
            {
                foreach (var push in onRequest.FindAll(p => p.Key == action))
                {
                    push.Value["ServerTime"] = push.Value["ServerTime"] ?? Now();
                    push.Value["messageCount"] = count;
                    Send(stream, push.Value);
                }
                onRequest.RemoveAll(p => p.Key == action);
            }
            var reply = new JObject { { "Type", "API" }, { "messageCount", count }, { "ServerTime", Now() } };
            if (error != null)
            {
                reply["Action"] = action;
                reply["Key"] = error;
                reply["error"] = error;
            }
            Send(stream, reply);
        }

        private JObject LoginData(JObject account)
        {
            string name = (string)account["UserName"];
            long now = Now();
            var status = new JObject { { "Money", 0 }, { "MoneyTime", now }, { "VipLevel", 1 } };
            for (int i = 1; i <= 5; i++)
            {
                status["Type" + i] = 0;
                status["Type" + i + "Time"] = now;
            }
            foreach (string key in new[] { "Upkeep", "Loyalty", "HelpCount", "HelpTime", "Power", "Credits", "EqPoints", "EqCount", "EqTime", "Chips", "InjuredCount", "VipPointsTime", "VipStreak", "VipPoints", "VipActive", "Soldiers", "NextPresent" })
            {
                status[key] = 0;
            }
            var hero = new JObject { { "Name", name }, { "Portrait", 1 }, { "Level", 1 }, { "Xp", 0 }, { "LevelXp", 0 }, { "LevelCap", 1000 }, { "Points", 0 }, { "Skills", new JObject() } };
            foreach (string key in new[] { "Wanted", "_WantedPoints", "Bounty", "DetainedSince", "DetainedUntil", "DetainedSpeedup" })
            {
                hero[key] = 0;
            }
            hero["WantedCap"] = 100;
            hero["Dispatched"] = null;
            return new JObject
            {
                { "UserId", account["UserId"] },
                { "UserName", name },
                { "Status", status },
                { "City", new JObject { { "X", 10 }, { "Y", 20 }, { "Shield", 0 }, { "Holiday", false }, { "WorldId", 1 } } },
                { "Inventory", new JObject() },
                { "Units", new JObject() },
                { "Cooldowns", new JObject() },
                { "Research", new JObject() },
                { "Hero", hero },
                { "Alliance", null },
                { "Boosts", new JArray() },
                { "Dialogs", new JArray() },
                { "Story", new JArray() },
                { "NextFreeSpin", 0 },
                { "NextFreeSpinHs", 0 },
                { "HighStakesUnlocked", false },
                { "FacebookId", null },
                { "GarnetecId", null },
                { "Region", "de" },
                { "Features", new JArray("FFCONNECT", "EQUIPMENT") },
                { "Tags", new JArray() },
                { "RemoteWorlds", new JArray() },
                { "Withdraw", new JObject { { "WdAmt", 0 }, { "WdRst", 0 } } }
            };
        }

        // The message, or null after saying on the console why it was not taken.
        private static JObject Parse(string json, string refusal)
        {
            try
            {
                return JObject.Parse(json);
            }
            catch (JsonException e)
            {
                Console.WriteLine(refusal + ", no JSON object: " + e.Message);
                return null;
            }
        }

        private static JObject Event(string key, long count, JObject data)
        {
            return new JObject { { "Type", "EVENT" }, { "Key", key }, { "ServerTime", Now() }, { "messageCount", count }, { "Data", data } };
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static string ReadFrame(Stream stream)
        {
            var header = ReadExactly(stream, 4);
            if (header == null)
            {
                return null;
            }
            int length = header[0] << 24 | header[1] << 16 | header[2] << 8 | header[3];
            var payload = ReadExactly(stream, length);
            return payload == null ? null : Encoding.UTF8.GetString(payload);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }

        private static void Send(Stream stream, JObject message)
        {
            string text = message.ToString(Formatting.None);
            byte[] payload = Encoding.UTF8.GetBytes(text);
            byte[] frame = new byte[payload.Length + 4];
            frame[0] = (byte)(payload.Length >> 24);
            frame[1] = (byte)(payload.Length >> 16);
            frame[2] = (byte)(payload.Length >> 8);
            frame[3] = (byte)payload.Length;
            Array.Copy(payload, 0, frame, 4, payload.Length);
            lock (stream)
            {
                stream.Write(frame, 0, frame.Length);
            }
            Console.WriteLine("-> " + text);
        }
    }
}
