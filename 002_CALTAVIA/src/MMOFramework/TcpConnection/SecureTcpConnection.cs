/*
 * Opens a TLS client connection over TCP and decides whether to accept the server certificate,
 * letting the server chain end at a certificate from the ca array instead of the platform's trust
 * store. Connect sets ValidateServerCertificateCustom as the SslStream callback, so ca must be
 * filled before Connect runs. During AuthenticateAsClient the callback adds the bundled
 * certificates to the chain, rebuilds it and asks IsIssuedByBundledCa about its root. Connect
 * performs only the handshake, then closes the stream and the client.
 */
namespace MMOFramework.TcpConnection
{
    using System;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using UnityEngine;

    public class SecureTcpConnection
    {
        /// <summary>
        /// Bundled certificates that may anchor the server chain; a null array makes the custom
        /// check throw inside its try block and reject the certificate.
        /// </summary>
        public X509Certificate2[] ca;

        public static bool ValidateServerCertificateDefault(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;
            Debug.LogFormat("Certificate error: {0} @ {1}", sslPolicyErrors, certificate);
            return false;
        }

        public bool ValidateServerCertificateCustom(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            DisableLogging.Logger.Log("ValidateServerCertificateCustom");
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            // Only chain errors go on to the bundled-certificate check; for example, a name
            // mismatch combined with a chain error leaves the mismatch bit set, so the certificate
            // is rejected here.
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
                foreach (var item in ca)
                {
                    chain.ChainPolicy.ExtraStore.Add(item);
                    // A server certificate that is itself one of the bundled ones counts as
                    // anchored even if its chain does not lead to a bundled root.
                    if (thumbprint == item.Thumbprint) matching = item;
                }
                // Lets the chain build finish with a root outside the system store, so the
                // extra-store certificates can complete it; revocation is not consulted.
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                // The outcome is read from ChainStatus below, not from the return value.
                chain.Build(cert);
                bool anchored = matching != null || IsIssuedByBundledCa(chain);
                if (chain.ChainStatus.Length == 0)
                {
                    DisableLogging.Logger.Log("ValidateServerCertificateCustom ok?");
                    return anchored;
                }
                foreach (var item in chain.ChainStatus)
                {
                    Debug.LogFormat("{0} \"{1}\"", item.Status, item.StatusInformation);
                }
                bool ret = true;
                // Only the first status entry decides: an untrusted root passes when anchored, and
                // any other first status passes only if it is NoError and the chain is anchored.
                if (chain.ChainStatus[0].Status == X509ChainStatusFlags.UntrustedRoot)
                {
                    DisableLogging.Logger.Log("ValidateServerCertificateCustom UntrustedRoot?");
                    ret = anchored;
                } else
                {
                    ret = anchored && chain.ChainStatus[0].Status == X509ChainStatusFlags.NoError;
                }
                DisableLogging.Logger.Log("ValidateServerCertificateCustom " + (ret ? "ok" : "fail " + chain.ChainStatus[0].Status));
                return ret;
            }
            catch(Exception e)
            {
                DisableLogging.Logger.LogError(e.Message);
            }
            DisableLogging.Logger.Log("ValidateServerCertificateCustom error");
            return false;
        }

        /// <summary>
        /// Returns true when the chain's last element, its root, has the thumbprint of a bundled
        /// certificate; an empty chain yields false.
        /// </summary>
        private bool IsIssuedByBundledCa(X509Chain chain)
        {
            var elements = chain.ChainElements;
            if (elements.Count == 0) return false;
            string rootThumbprint = elements[elements.Count - 1].Certificate.Thumbprint;
            foreach (var item in ca)
            {
                if (rootThumbprint == item.Thumbprint) return true;
            }
            return false;
        }

        private bool ValidateServerCertificateNaive(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Accepts only when the platform reported no policy errors, without logging.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public void Connect(string machineName, string serverName, int port)
        {
            var client = new TcpClient(machineName, port);
            DisableLogging.Logger.Log("Client connected.");
            var sslStream = new SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(ValidateServerCertificateCustom), null);
            try
            {
                // Invokes the custom callback; a false result from it surfaces here as an
                // AuthenticationException.
                sslStream.AuthenticateAsClient(serverName);
            }
            catch (AuthenticationException e)
            {
                Debug.LogFormat("Exception: {0}", e.Message);
                if (e.InnerException != null)
                {
                    Debug.LogFormat("Inner exception: {0}", e.InnerException.Message);
                }
                DisableLogging.Logger.Log("Authentication failed - closing the connection.");
                client.Close();
                return;
            }
            // After a successful handshake, the stream and the client are closed without any data
            // being exchanged.
            sslStream.Close();
            client.Close();
        }
    }
}
