/*
 * Tests the client connection and request wrapper against an in-process Server: request and reply
 * completion, error replies, pushed events, TLS with the shipped certificate and with a foreign
 * one, drop and reconnect, plus the clock-offset sampler. Network tests call Connect, which starts
 * a fresh server, puts a connection and an event counter on one GameObject, and waits through Run.
 * Run steps the engine loop until a condition holds, and the loop is reset around every test.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Nothing in the code shown calls these methods, yet the drop test reads both counts, so the
    /// connection must reach them on the GameObject it shares with this component.
    /// </summary>
    public class ConnectionEvents : MonoBehaviour
    {
        public int Connected;
        public int Disconnected;

        void OnClientConnected() { Connected++; }

        void OnClientDisconnected() { Disconnected++; }
    }

    [Collection("EngineLoop")]
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Left null by tests that never call Connect, which is why Dispose checks it before
        /// stopping.
        /// </summary>
        private Server server;

        public NetworkTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            if (server != null) server.Stop();
        }

        private FFClientConnection Connect(X509Certificate2 certificate = null)
        {
            server = new Server(certificate);
            // Port 0 lets the system pick a free port, so Port is read back afterwards for the
            // client.
            server.Start(0);
            var api = new GameObject("GameApi");
            api.AddComponent<ConnectionEvents>();
            var connection = api.AddComponent<FFClientConnection>();
            connection.SetHost("127.0.0.1", server.Port);
            connection.Secure = certificate != null;
            connection.ShouldEstablish = true;
            // Waiting for either connected or ERROR lets a refused handshake still return the
            // connection, so the caller can assert on its state.
            Assert.True(Run(() => connection.Wrapper.Connected || connection.ConnectionState == FFClientConnection.ConnectionStateType.ERROR));
            return connection;
        }

        /// <summary>
        /// Polls up to 1000 times, stepping the loop once and sleeping 2 ms each time. The check
        /// after the loop lets a condition met on the final step still count.
        /// </summary>
        private static bool Run(Func<bool> condition)
        {
            for (int i = 0; i < 1000 && !condition(); i++)
            {
                EngineLoop.Step();
                Thread.Sleep(2);
            }
            return condition();
        }

        private static X509Certificate2 ShippedServerCertificate()
        {
            // With no key path given, the private key is read from the same PEM file as the
            // certificate.
            return X509Certificate2.CreateFromPemFile(Path.Combine(Resources.Root, "..", "..", "stubs", "GameServer", "server.pem"));
        }

        [Fact]
        public void PingGetsItsPongAndTheFinalReplyFinishesIt()
        {
            var client = Connect().Wrapper;
            long clientTime = 0;
            Pong.EventHandler pong = data => clientTime = data.Data.ClientTime;
            Pong.OnEvent += pong;
            try
            {
                var ping = client.Send(new CALTAVIA.Network.Requests.Ping(42));
                // Right after Send nothing has been answered, so the status is still PENDING.
                Assert.Equal(RequestStatus.PENDING, ping.Status);
                Assert.True(Run(() => ping.Finished));
                Assert.Equal(RequestStatus.SUCCESS, ping.Status);
                Assert.Equal(42, clientTime);
                Assert.Equal(0, client.Pending);
            }
            finally { Pong.OnEvent -= pong; }
        }

        [Fact]
        public void ErrorReplyFillsTheRequestsErrorAndRaisesError()
        {
            var client = Connect().Wrapper;
            Error raised = null;
            Error.EventHandler handler = data => raised = data;
            Error.OnEvent += handler;
            try
            {
                var login = client.Send(new CALTAVIA.Network.Requests.Login("unknown", 1f, "en", 0));
                Assert.True(Run(() => login.Finished));
                Assert.Equal(RequestStatus.ERROR, login.Status);
                // The server's key lands both in the request's Error and in the raised Error
                // message, which also names the action that failed.
                Assert.Equal("auth_invalid", login.Error);
                Assert.Equal("login", raised.Action);
                Assert.Equal("auth_invalid", raised.Key);
            }
            finally { Error.OnEvent -= handler; }
        }

        [Fact]
        public void PushedMessagesRunTheirClassesHandlersAndUnknownOnesAreDropped()
        {
            // A finished ping shows the link is up before the server starts pushing.
            var ping = Connect().Wrapper.Send(new CALTAVIA.Network.Requests.Ping(1));
            Assert.True(Run(() => ping.Finished));
            LoginComplete complete = null;
            MapEventSubscribed subscribed = null;
            LoginComplete.EventHandler onComplete = data => complete = data;
            MapEventSubscribed.EventHandler onSubscribed = data => subscribed = data;
            LoginComplete.OnEvent += onComplete;
            MapEventSubscribed.OnEvent += onSubscribed;
            try
            {
                // The unknown key goes first, so the two later pushes reaching their handlers
                // shows that dispatch carries on past it.
                server.Push("{\"Type\":\"EVENT\",\"Key\":\"NoSuchMessage\",\"Data\":{}}");
                server.Push("{\"Type\":\"EVENT\",\"Key\":\"MapEvent\",\"MapEventType\":\"Subscribed\",\"Data\":{\"Area\":\"20,1\",\"Values\":[]}}");
                server.Push("{\"Type\":\"EVENT\",\"Key\":\"LoginComplete\",\"Data\":{\"ServerId\":\"s1\",\"WorldName\":\"Local\",\"WorldId\":7}}");
                // Only the last push is awaited. subscribed is read afterwards on the expectation
                // that pushes are handled in the order they were sent.
                Assert.True(Run(() => complete != null));
                Assert.Equal(7, complete.Data.WorldId);
                // The payload carries no ServerTime, so a positive value shows it is filled in
                // outside Data.
                Assert.True(complete.ServerTime > 0);
                Assert.Equal("20,1", subscribed.Data.Area);
            }
            finally
            {
                LoginComplete.OnEvent -= onComplete;
                MapEventSubscribed.OnEvent -= onSubscribed;
            }
        }

        [Fact]
        public void SignupAndLoginOverTlsWithTheShippedCertificate()
        {
            var client = Connect(ShippedServerCertificate()).Wrapper;
            Assert.True(client.Connected);
            string token = null;
            LoginComplete complete = null;
            CALTAVIA.Network.Messages.Signup.EventHandler onSignup = data => token = data.Data.Token;
            LoginComplete.EventHandler onComplete = data => complete = data;
            CALTAVIA.Network.Messages.Signup.OnEvent += onSignup;
            LoginComplete.OnEvent += onComplete;
            try
            {
                var signup = client.Send(new CALTAVIA.Network.Requests.Signup("Ada", "xx", CALTAVIA.Network.Requests.Signup.SignupTokenType.NONE, null, false, 1f));
                Assert.True(Run(() => signup.Finished));
                Assert.Equal(RequestStatus.SUCCESS, signup.Status);
                var login = client.Send(new CALTAVIA.Network.Requests.Login(token, 1f, "en", 0));
                Assert.True(Run(() => login.Finished));
                Assert.Equal(RequestStatus.SUCCESS, login.Status);
                Assert.Equal(1, complete.Data.WorldId);
            }
            finally
            {
                CALTAVIA.Network.Messages.Signup.OnEvent -= onSignup;
                LoginComplete.OnEvent -= onComplete;
            }
        }

        [Fact]
        public void ServerCertificateNotShippedIsRefused()
        {
            using (var key = RSA.Create(2048))
            {
                // A self-signed certificate for localhost with the loopback address as a name,
                // valid from yesterday to tomorrow. Name and dates therefore match, and only its
                // not being the shipped certificate sets it apart.
                var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                names.AddIpAddress(System.Net.IPAddress.Loopback);
                request.CertificateExtensions.Add(names.Build());
                var connection = Connect(request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)));
                Assert.Equal(FFClientConnection.ConnectionStateType.ERROR, connection.ConnectionState);
                Assert.False(connection.Wrapper.Connected);
            }
        }

        [Fact]
        public void DropFailsPendingRequestsWithoutErrorCodeAndReconnects()
        {
            var connection = Connect();
            var events = connection.GetComponent<ConnectionEvents>();
            // A raw quit drops the link, and the ping sent right after must fail rather than stay
            // pending.
            connection.SendRaw("quit");
            var ping = connection.Wrapper.Send(new CALTAVIA.Network.Requests.Ping(1));
            Assert.True(Run(() => ping.Finished));
            Assert.Equal(RequestStatus.ERROR, ping.Status);
            // A null Error tells a dropped request apart from a server error reply, which carries
            // a key.
            Assert.Null(ping.Error);
            Assert.Equal(1, events.Disconnected);
            // Connect already counted one connection, so 2 means a reconnect followed the drop.
            Assert.True(Run(() => events.Connected == 2));
        }

        [Fact]
        public void TimeSamplerTakesTheOffsetOfTheShortestRoundTrip()
        {
            // Each Update returns the second value minus the midpoint of the first and third,
            // taken from the sample with the shortest span so far.
            var sampler = new TimeSampler(2, 30);
            // Span 80 and midpoint 1040 give an offset of 3960, and one sample is not yet enough.
            Assert.Equal(5000 - 1040, sampler.Update(1000, 5000, 1080));
            Assert.True(sampler.NeedsMoreSamples);
            // Span 20 beats 80: midpoint 2010 gives an offset of 3990, and Latency is half of 20.
            Assert.Equal(6000 - 2010, sampler.Update(2000, 6000, 2020));
            Assert.Equal(10, sampler.Latency);
            // Span 200 is longer, so the offset stays 3990, and after this third sample no more
            // are needed.
            Assert.Equal(6000 - 2010, sampler.Update(3000, 9000, 3200));
            Assert.False(sampler.NeedsMoreSamples);
        }
    }
}
