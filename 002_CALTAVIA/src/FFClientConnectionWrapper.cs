/*
 * Matches server replies to outgoing requests by a process-wide, increasing request id. Send
 * records each request in pending and, when connected, also in writing under the Guid of its
 * frame. MarkSent moves the request to EXECUTING once its frame is written. Dispatch finishes the
 * request from the reply with the same id, and FailAllPending finishes every remaining one with
 * ERROR.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's side of the connection: sends requests and finishes them from the server's replies.
/// Requests finish only in FFClientConnection.Update, never inside Send.
/// </summary>
public class FFClientConnectionWrapper
{
    private static long lastRequestId;

    private readonly Dictionary<long, AbstractRequest> pending = new Dictionary<long, AbstractRequest>();

    private readonly Dictionary<Guid, AbstractRequest> writing = new Dictionary<Guid, AbstractRequest>();

    public FFClientConnectionWrapper(FFClientConnection connection)
    {
        Connection = connection;
    }

    public FFClientConnection Connection { get; private set; }

    public bool Connected
    {
        get { return Connection.ConnectionState == FFClientConnection.ConnectionStateType.CONNECTED; }
    }

    public int Pending
    {
        get { return pending.Count; }
    }

    public string Hostname
    {
        get { return Connection.Hostname; }
    }

    public int Port
    {
        get { return Connection.Port; }
    }

    /// <summary>
    /// A request sent while not connected fails on the next Update, with Error null.
    /// </summary>
    public T Send<T>(T request) where T : AbstractRequest
    {
        // Interlocked keeps the ids unique across all wrappers; the first id is 1.
        request.RequestId = Interlocked.Increment(ref lastRequestId);
        request.Status = RequestStatus.PENDING;
        pending[request.RequestId] = request;
        if (Connected)
        {
            // Keyed by the write Guid, so that MarkSent can find the request when the DataWritten
            // event arrives.
            writing[Connection.SendRaw(JsonConvert.SerializeObject(request))] = request;
        }
        return request;
    }

    /// <summary>
    /// The host is kept in the "host"/"port" preferences at once, so the next connect goes there.
    /// </summary>
    public void ReconnectTo(string host, int port)
    {
        PlayerPrefs.SetString("host", host);
        PlayerPrefs.SetInt("port", port);
        PlayerPrefs.Save();
        // The preferences are saved even when the connection already uses this host; that
        // connection is then kept.
        if (Connected && host == Hostname && port == Port)
        {
            return;
        }
        Connection.SetHost(host, port);
        Connection.Drop();
    }

    internal void MarkSent(Guid guid)
    {
        AbstractRequest request;
        if (writing.TryGetValue(guid, out request))
        {
            writing.Remove(guid);
            // A reply can finish a request before its write event is handled, so only a request
            // that is still PENDING moves to EXECUTING.
            if (request.Status == RequestStatus.PENDING)
            {
                request.Status = RequestStatus.EXECUTING;
            }
        }
    }

    internal void Dispatch(string json)
    {
        GameMessage message = GameMessageFactory.Parse(json);
        if (message == null)
        {
            return;
        }
        AbstractRequest request;
        // Events are not matched to requests. Any other message finishes the request with its
        // RequestId, and then every message runs Execute.
        if (message.Type != MessageType.EVENT && pending.TryGetValue(message.RequestId, out request))
        {
            pending.Remove(message.RequestId);
            var error = message as Error;
            if (error == null)
            {
                request.Finish(RequestStatus.SUCCESS, null, null);
            }
            else
            {
                // Key is preferred over error as the error text; errorDetails is passed through.
                request.Finish(RequestStatus.ERROR, error.Key ?? error.error, error.errorDetails);
            }
        }
        message.Execute();
    }

    internal void FailAllPending()
    {
        if (pending.Count == 0)
        {
            return;
        }
        // The list is copied and both maps are cleared before any Finish call, so a callback that
        // sends a new request does not change the collection being iterated.
        var failed = new List<AbstractRequest>(pending.Values);
        pending.Clear();
        writing.Clear();
        foreach (var request in failed)
        {
            request.Finish(RequestStatus.ERROR, null, null);
        }
    }
}
