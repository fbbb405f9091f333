// Stand-in for the game server: a console program around Server. Arguments: [port] [certificate.pem]
// (port 0 = any free port; with a certificate file holding certificate and key it speaks TLS).
// Each line typed on the console is a JSON message pushed to every connected client; when the
// input ends it keeps serving until it is stopped.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7000;
            var certificate = args.Length > 1 ? X509Certificate2.CreateFromPemFile(args[1]) : null;
            var server = new Server(certificate);
            server.Start(port);
            Console.WriteLine("listening on 127.0.0.1:" + server.Port + (certificate != null ? " (TLS)" : ""));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    server.Push(line);
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
