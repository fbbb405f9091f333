// Stand-in for the publisher's web account service that GarnetecConnectHandler and FFContactSupport
// call: an HTTP listener on 127.0.0.1 answering /oauth/create, /oauth/token, /oauth/forgot,
// /oauth/resend, /oauth/change and /support/ticket. Accounts are created by /oauth/create and kept in
// memory; the mails the service would send (confirmation, password reset, e-mail change) and the
// support tickets are only kept in Mails and Tickets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;

namespace WebAccountService
{
    public class Service
    {
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private HttpListener listener;

        public readonly List<string> Mails = new List<string>();
        public readonly List<string> Tickets = new List<string>();

        public int Port { get; private set; }

        public string Url { get { return "http://127.0.0.1:" + Port; } }

        // Port 0 takes any free port.
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Console.WriteLine("web <- " + context.Request.Url.AbsolutePath + " " + body);
                int status = 200;
                object answer;
                lock (passwords)
                {
                    answer = Answer(context.Request.Url.AbsolutePath, body, context.Request.Headers["Authorization"], ref status);
                }
                string text = answer as string ?? JsonConvert.SerializeObject(answer);
                Console.WriteLine("web -> " + status + " " + text);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private object Answer(string path, string body, string authorization, ref int status)
        {
            if (path == "/support/ticket")
            {
                Tickets.Add(body);
                return Tickets.Count.ToString();
            }
            var form = body.Split('&').Where(p => p.Contains('=')).ToDictionary(p => Uri.UnescapeDataString(p.Split('=')[0]), p => Uri.UnescapeDataString(p.Split('=')[1].Replace('+', ' ')));
            string email = form.ContainsKey("email") ? form["email"] : null;
            string session = null;
            if (authorization != null && authorization.StartsWith("Bearer "))
                sessions.TryGetValue(authorization.Substring(7), out session);
            switch (path)
            {
                case "/oauth/create":
                    if (string.IsNullOrEmpty(email) || !form.ContainsKey("password"))
                        return Error(400, "invalid_request", ref status);
                    if (passwords.ContainsKey(email))
                        return Error(409, "email_taken", ref status);
                    passwords[email] = form["password"];
                    Mails.Add("confirm " + email);
                    return new { id = passwords.Count.ToString() };
                case "/oauth/token":
                    string password;
                    if (!form.ContainsKey("username") || !passwords.TryGetValue(form["username"], out password) || password != form["password"])
                        return Error(401, "invalid_grant", ref status);
                    string token = Guid.NewGuid().ToString("N");
                    sessions[token] = form["username"];
                    return new { token_type = "Bearer", access_token = token, expires_in = 3600 };
                case "/oauth/forgot":
                    if (email == null || !passwords.ContainsKey(email))
                        return Error(404, "no_such_account", ref status);
                    Mails.Add("reset " + email);
                    return new { expires_in = 3600 };
                case "/oauth/resend":
                    if (session == null)
                        return Error(401, "invalid_token", ref status);
                    Mails.Add("confirm " + session);
                    return new { status = "sent" };
                case "/oauth/change":
                    if (session == null)
                        return Error(401, "invalid_token", ref status);
                    if (string.IsNullOrEmpty(email) || passwords.ContainsKey(email))
                        return Error(409, "email_taken", ref status);
                    Mails.Add("change " + session + " " + email);
                    return new { status = "sent" };
            }
            return Error(404, "not_found", ref status);
        }

        private static object Error(int code, string error, ref int status)
        {
            status = code;
            return new { code = code, error = error, error_description = error };
        }
    }
}
