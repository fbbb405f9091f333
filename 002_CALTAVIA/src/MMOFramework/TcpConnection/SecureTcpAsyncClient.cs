/*
 * TLS variant of the TCP client. Once the base connect completes, the socket stream is wrapped in
 * an SslStream and authenticated as client against the stored host name, and only then is the
 * client marked connected. Server certificates are checked against certificates loaded from Unity
 * resources at construction. Failures in connecting or authenticating go to
 * ReportClientConnectException. GetStream returns the SslStream, which is null before
 * authentication starts and after Close.
 */
namespace MMOFramework.TcpConnection
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using UnityEngine;

    public class SecureTcpAsyncClient : TcpAsyncClient
    {
        /// <summary>
        /// Target host name for authentication. The single-address constructor uses that address as
        /// text, and the array constructor uses only the first address.
        /// </summary>
        private string hostname;

        private SslStream sslStream;

        private X509Certificate2[] ca;

        public SecureTcpAsyncClient(string hostNameOrAddress, int port, int clientReadBufferLength = 2048)
            : base(hostNameOrAddress, port, clientReadBufferLength)
        {
            this.hostname = hostNameOrAddress;
            this.InitCa();
        }

        public SecureTcpAsyncClient(IPAddress[] addresses, int port, int clientReadBufferLength = 2048)
            : base(addresses, port, clientReadBufferLength)
        {
            this.hostname = addresses[0].ToString();
            this.InitCa();
        }

        public SecureTcpAsyncClient(IPAddress address, int port, int clientReadBufferLength = 2048)
            : base(address, port, clientReadBufferLength)
        {
            this.hostname = address.ToString();
            this.InitCa();
        }

        /// <summary>
        /// Accepts a certificate when there are no policy errors, and rejects any error other than
        /// chain errors, such as a name mismatch. For chain errors it rebuilds the chain with the
        /// bundled certificates added, unknown authorities allowed and revocation unchecked. It
        /// then requires that the server certificate itself, or the root of the rebuilt chain,
        /// matches a bundled thumbprint. Only the first chain status entry is judged: UntrustedRoot
        /// passes when anchored, and any status other than NoError fails. Exceptions end in false.
        /// </summary>
        private bool ValidateServerCertificateCustom(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            DisableLogging.Logger.Log("ValidateServerCertificateCustom");
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            if ((sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) != SslPolicyErrors.None)
            {
                DisableLogging.Logger.Log("ValidateServerCertificateCustom fail " + sslPolicyErrors);
                return false;
            }
            try
            {
                var cert = new X509Certificate2(certificate);
                string thumbprint = cert.Thumbprint;
                X509Certificate2 matching = null;

                var xc = chain;
                foreach (var item in ca)
                {
                    // Edits the chain passed in by SslStream in place, and keeps any bundled
                    // certificate that is the server certificate itself.
                    xc.ChainPolicy.ExtraStore.Add(item);
                    if (thumbprint == item.Thumbprint) matching = item;
                }
                xc.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                xc.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                xc.Build(cert);

                bool anchored = matching != null || IsIssuedByBundledCa(xc);
                if (xc.ChainStatus.Length == 0)
                {
                    DisableLogging.Logger.Log("ValidateServerCertificateCustom ok?");
                    return anchored;
                }
                bool ret = false;
                if (xc.ChainStatus[0].Status == X509ChainStatusFlags.UntrustedRoot)
                {
                    DisableLogging.Logger.Log("ValidateServerCertificateCustom UntrustedRoot?");
                    ret = anchored;
                } else
                {
                    ret = anchored && xc.ChainStatus[0].Status == X509ChainStatusFlags.NoError;
                }
                DisableLogging.Logger.Log("ValidateServerCertificateCustom " + (ret ? "ok" : "fail " + xc.ChainStatus[0].Status));
                return ret;
            }
            catch(Exception e)
            {
                DisableLogging.Logger.LogError(e.Message);
            }
            DisableLogging.Logger.Log("ValidateServerCertificateCustom error");
            return false;
        }

        private bool IsIssuedByBundledCa(X509Chain chain)
        {
            var elements = chain.ChainElements;
            if (elements.Count == 0) return false;
            // The last chain element is the root the chain was built to.
            string rootThumbprint = elements[elements.Count - 1].Certificate.Thumbprint;
            foreach (var item in ca)
            {
                if (rootThumbprint == item.Thumbprint) return true;
            }
            return false;
        }

        private void InitCa()
        {
            // Every TextAsset under Resources/Cert is parsed as a certificate, and an asset that
            // does not parse makes the X509Certificate2 constructor throw.
            ca = Array.ConvertAll(
                Resources.LoadAll<TextAsset>("Cert"),
            src => {
                DisableLogging.Logger.Log("Load Certificate " + src.name);
                return (new X509Certificate2(src.bytes));
            });
        }

        protected override Stream GetStream()
        {
            return sslStream;
        }

        public override void Close()
        {
            if(sslStream != null)
            {
                sslStream.Dispose();
                sslStream = null;
            }
            if (client != null)
            {
                client.Close();
            }
        }

        protected override void ClientConnectCallback(IAsyncResult asyncResult)
        {
            // Complete the connection.  
            try
            {
                client.EndConnect(asyncResult);
            } catch(Exception e)
            {
                // retries persists across attempts. Each failure increments it and reconnects only
                // while it stays below 3, after which the last exception is reported.
                this.retries++;
                if(this.retries < 3)
                {
                    client.BeginConnect(this.addresses, this.port, new AsyncCallback(this.ClientConnectCallback), null);
                } else
                {
                    ReportClientConnectException(e);
                }
                return;
            }
            
            // Passing false means disposing the SslStream also closes the underlying network
            // stream.
            sslStream = new SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(ValidateServerCertificateCustom));
            Debug.LogFormat("authenticating with {0}...", hostname);
            sslStream.BeginAuthenticateAsClient(hostname, new AsyncCallback(OnAuthenticateAsClientResult), sslStream);
        }

        private void OnAuthenticateAsClientResult(IAsyncResult result)
        {
            SslStream s = null;
            try
            {
                s = result.AsyncState as SslStream;
                s.EndAuthenticateAsClient(result);
            } catch(Exception e)
            {
                // Close disposes the SslStream and closes the socket before the handshake failure
                // is reported.
                this.Close();
                ReportClientConnectException(e);
                return;
            }
            Debug.LogFormat("SSL Connection established, encrypted={0}, algo={1}", s.IsEncrypted, s.CipherAlgorithm);

            this.SetConnected();
        }
    }
}
