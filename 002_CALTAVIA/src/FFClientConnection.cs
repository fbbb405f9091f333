/*
 * Runs a reconnecting TCP client as a state machine that Update drives each frame. DISCONNECTED
 * opens a socket when ShouldEstablish is set, CONNECTING waits for the connect event or times out
 * into ERROR, and ERROR returns to DISCONNECTED after the retry delay. Enqueue tags each client
 * event with the client that raised it. Read splits the incoming bytes into frames for the
 * wrapper, and Update fails the wrapper's pending requests whenever the state is not CONNECTED.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MMOFramework.TcpConnection;
using UnityEngine;

/// <summary>
/// The connection to the game server, on the GameApi object. Frames are a 4-byte big-endian length
/// followed by UTF-8 JSON. The network threads only queue what they receive; Update handles it.
/// </summary>
public class FFClientConnection : MonoBehaviour
{
    public enum ConnectionStateType
    {
        DISCONNECTED,
        CONNECTING,
        CONNECTED,
        ERROR
    }

    public string DefaultHost = "127.0.0.1";

    public int DefaultPort = 7000;

    public bool Secure;

    /// <summary>
    /// True: connect, and reconnect after a drop. False: close and stay closed.
    /// </summary>
    public bool ShouldEstablish;

    public float ConnectTimeoutSeconds = 10;

    /// <summary>
    /// How long ERROR stays before the next attempt, so that a waiting caller can see it.
    /// </summary>
    public float RetryDelaySeconds = 3;

    private string host;

    private int port;

    private TcpAsyncClient client;

    /// <summary>
    /// Realtime at which CONNECTING or ERROR began; Update measures the connect timeout and the
    /// retry delay from it.
    /// </summary>
    private float stateTime;

    /// <summary>
    /// Bytes received that do not yet form a whole frame; Open resets it, so a partial frame from
    /// an old connection is never joined to new data.
    /// </summary>
    private byte[] received = new byte[0];

    /// <summary>
    /// Filled by network threads through Enqueue and drained on the main thread in Update; every
    /// access is under its lock.
    /// </summary>
    private readonly Queue<Action> queue = new Queue<Action>();

    public FFClientConnectionWrapper Wrapper { get; private set; }

    public ConnectionStateType ConnectionState { get; private set; }

    /// <summary>
    /// An empty host means no host was set, so Hostname and Port both fall back to the defaults,
    /// and a port set together with an empty host is ignored.
    /// </summary>
    public string Hostname
    {
        get { return string.IsNullOrEmpty(host) ? DefaultHost : host; }
    }

    public int Port
    {
        get { return string.IsNullOrEmpty(host) ? DefaultPort : port; }
    }

    void Awake()
    {
        Wrapper = new FFClientConnectionWrapper(this);
        GameApi api = GetComponent<GameApi>();
        if (api != null)
        {
            api.Client = Wrapper;
        }
    }

    public void SetHost(string host, int port)
    {
        this.host = host;
        this.port = port;
        // Clearing ERROR lets the next Update, with ShouldEstablish set, open the new host without
        // waiting out the retry delay.
        if (ConnectionState == ConnectionStateType.ERROR)
        {
            ConnectionState = ConnectionStateType.DISCONNECTED;
        }
    }

    /// <summary>
    /// Sends one frame holding the text as it is; "quit" makes the server close the connection.
    /// </summary>
    public Guid SendRaw(string text)
    {
        if (ConnectionState != ConnectionStateType.CONNECTED)
        {
            DisableLogging.Logger.LogWarning("SendRaw while " + ConnectionState);
            return Guid.Empty;
        }
        byte[] payload = Encoding.UTF8.GetBytes(text);
        byte[] frame = new byte[payload.Length + 4];
        // Example: a 300-byte payload gives the length bytes 00 00 01 2C, most significant first.
        frame[0] = (byte)(payload.Length >> 24);
        frame[1] = (byte)(payload.Length >> 16);
        frame[2] = (byte)(payload.Length >> 8);
        frame[3] = (byte)payload.Length;
        Array.Copy(payload, 0, frame, 4, payload.Length);
        return client.Write(frame);
    }

    /// <summary>
    /// Closes the current connection; with ShouldEstablish set, Update connects again.
    /// </summary>
    internal void Drop()
    {
        // Read before the state is reset, so OnClientDisconnected is sent only for a connection
        // that had been established, not for an abandoned attempt.
        bool wasConnected = ConnectionState == ConnectionStateType.CONNECTED;
        if (client != null)
        {
            client.Close();
            client = null;
        }
        ConnectionState = ConnectionStateType.DISCONNECTED;
        if (wasConnected)
        {
            DisableLogging.Logger.Log("Disconnected from " + Hostname + ":" + Port);
            SendMessage("OnClientDisconnected", SendMessageOptions.DontRequireReceiver);
        }
    }

    void Update()
    {
        while (true)
        {
            Action next;
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    break;
                }
                next = queue.Dequeue();
            }
            next();
        }
        float elapsed = Time.realtimeSinceStartup - stateTime;
        switch (ConnectionState)
        {
            case ConnectionStateType.DISCONNECTED:
                if (ShouldEstablish)
                {
                    Open();
                }
                break;
            case ConnectionStateType.CONNECTING:
                if (!ShouldEstablish)
                {
                    Drop();
                }
                else if (elapsed > ConnectTimeoutSeconds)
                {
                    Fail(new TimeoutException("connect timed out"));
                }
                break;
            case ConnectionStateType.CONNECTED:
                if (!ShouldEstablish)
                {
                    Drop();
                }
                break;
            case ConnectionStateType.ERROR:
                if (!ShouldEstablish || elapsed > RetryDelaySeconds)
                {
                    ConnectionState = ConnectionStateType.DISCONNECTED;
                }
                break;
        }
        // Checked after the switch, so a request sent while not connected, or still pending when
        // the connection drops, fails in this same Update.
        if (ConnectionState != ConnectionStateType.CONNECTED)
        {
            Wrapper.FailAllPending();
        }
    }

    private void Open()
    {
        DisableLogging.Logger.Log("Connecting to " + Hostname + ":" + Port + (Secure ? " (TLS)" : ""));
        received = new byte[0];
        ConnectionState = ConnectionStateType.CONNECTING;
        stateTime = Time.realtimeSinceStartup;
        try
        {
            client = Secure ? new SecureTcpAsyncClient(Hostname, Port) : new TcpAsyncClient(Hostname, Port);
            var owner = client;
            client.ClientConnected += (s, e) => Enqueue(owner, Connected);
            client.ClientConnectException += (s, e) => Enqueue(owner, () => Fail(e.Exception));
            client.ClientReadException += (s, e) => Enqueue(owner, () => DisableLogging.Logger.LogWarning("Read failed: " + e.Exception.Message));
            client.ClientWriteException += (s, e) => Enqueue(owner, () => DisableLogging.Logger.LogWarning("Write failed: " + e.Exception.Message));
            client.ClientDisconnected += (s, e) => Enqueue(owner, Drop);
            client.DataRead += (s, e) => Enqueue(owner, () => Read(e.Data));
            client.DataWritten += (s, e) => Enqueue(owner, () => Wrapper.MarkSent(e.Guid));
            client.Connect();
        }
        catch (Exception e)
        {
            // A constructor or Connect call that throws enters ERROR like a failed connect, so
            // Update retries after RetryDelaySeconds.
            Fail(e);
        }
    }

    private void Enqueue(TcpAsyncClient owner, Action action)
    {
        lock (queue)
        {
            queue.Enqueue(() => {
                // Compared when the action runs on the main thread, not when it is queued, so an
                // event already queued when Drop or Fail replaced the client is discarded.
                if (owner == client)
                {
                    action();
                }
            });
        }
    }

    private void Connected()
    {
        DisableLogging.Logger.Log("Connected to " + Hostname + ":" + Port);
        ConnectionState = ConnectionStateType.CONNECTED;
        SendMessage("OnClientConnected", SendMessageOptions.DontRequireReceiver);
    }

    private void Fail(Exception e)
    {
        DisableLogging.Logger.LogWarning("Could not connect to " + Hostname + ":" + Port + ": " + e.Message);
        if (client != null)
        {
            client.Close();
            client = null;
        }
        ConnectionState = ConnectionStateType.ERROR;
        stateTime = Time.realtimeSinceStartup;
    }

    private void Read(byte[] data)
    {
        int length = received.Length;
        Array.Resize(ref received, length + data.Length);
        Array.Copy(data, 0, received, length, data.Length);
        var frames = new List<string>();
        int start = 0;
        while (received.Length - start >= 4)
        {
            int size = received[start] << 24 | received[start + 1] << 16 | received[start + 2] << 8 | received[start + 3];
            // A negative size (top bit set) or a body that has not fully arrived stops parsing,
            // and the rest waits for the next read. Example: a header saying 10 followed by 6 body
            // bytes leaves all 10 bytes buffered.
            if (size < 0 || received.Length - start - 4 < size)
            {
                break;
            }
            frames.Add(Encoding.UTF8.GetString(received, start + 4, size));
            start += 4 + size;
        }
        received = new ArraySegment<byte>(received, start, received.Length - start).ToArray();
        // All frames are parsed before any is dispatched, and an exception in one is logged so the
        // later frames still run.
        foreach (string frame in frames)
        {
            try
            {
                Wrapper.Dispatch(frame);
            }
            catch (Exception e)
            {
                DisableLogging.Logger.LogError("Message failed: " + frame + "\n" + e);
            }
        }
    }
}
