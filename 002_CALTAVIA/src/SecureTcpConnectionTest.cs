/*
 * Unity component that, on Start, creates a SecureTcpConnection, sets its ca list to one
 * certificate loaded from Resources, and connects on port 5000 with "localhost" as both string
 * arguments.
 */
using MMOFramework.TcpConnection;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class SecureTcpConnectionTest : MonoBehaviour {

    private SecureTcpConnection Conn;

    private void Start()
    {
        Conn = new SecureTcpConnection();
        Conn.ca = new X509Certificate2[] {
            new X509Certificate2((Resources.Load("Cert/server-cert.pem") as TextAsset).bytes)
        };
        Conn.Connect("localhost", "localhost", 5000);
    }
}
