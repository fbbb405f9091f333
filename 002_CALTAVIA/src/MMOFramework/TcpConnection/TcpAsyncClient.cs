/*
 * Runs an IPv4 TCP client with asynchronous connect, read and write callbacks, and reports
 * progress through events. Connect first resolves the host name when no address was parsed, then
 * makes up to three connect attempts. It then opens the stream, raises ClientConnected and starts
 * a read loop that hands each chunk to DataRead. Write queues buffers and sends them one at a
 * time, and each leaves the queue only after its write completes. A read or write failure, or a
 * zero-byte read, goes to Disconnected, which clears the queue, closes the client and raises
 * ClientDisconnected.
 */
namespace MMOFramework.TcpConnection
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public class TcpAsyncClient
    {
        protected TcpClient client;

        protected IPAddress[] addresses;

        protected int port;

        protected int retries;

        private string hostNameOrAddress;

        private byte[] readBuffer;

        private Stream stream;

        private bool connected;

        /// <summary>
        /// Guarded by sync along with writeQueue. It is true while a write is running or about to
        /// start, so only one BeginWrite is outstanding at a time.
        /// </summary>
        private bool writing;

        private readonly object sync = new object();

        private readonly Queue<KeyValuePair<Guid, byte[]>> writeQueue = new Queue<KeyValuePair<Guid, byte[]>>();

        public event EventHandler ClientConnected;

        public event EventHandler ClientDisconnected;

        public event EventHandler<ExceptionEventArgs> ClientConnectException;

        public event EventHandler<ExceptionEventArgs> ClientReadException;

        public event EventHandler<ExceptionEventArgs> ClientWriteException;

        public event EventHandler<DataReadEventArgs> DataRead;

        public event EventHandler<DataWrittenEventArgs> DataWritten;

        public TcpAsyncClient(string hostNameOrAddress, int port, int clientReadBufferLength = 2048)
            : this(new IPAddress[0], port, clientReadBufferLength)
        {
            // When the host parses as an address, it is used directly and no DNS lookup happens.
            // Otherwise addresses stays empty and Connect resolves it.
            this.hostNameOrAddress = hostNameOrAddress;
            IPAddress address;
            if (IPAddress.TryParse(hostNameOrAddress, out address))
            {
                this.addresses = new IPAddress[] { address };
            }
        }

        public TcpAsyncClient(IPAddress[] addresses, int port, int clientReadBufferLength = 2048)
        {
            this.addresses = addresses;
            this.port = port;
            this.readBuffer = new byte[clientReadBufferLength];
        }

        public TcpAsyncClient(IPAddress address, int port, int clientReadBufferLength = 2048)
            : this(new IPAddress[] { address }, port, clientReadBufferLength)
        {
        }

        public bool Connected { get { return connected; } }

        public void Connect()
        {
            this.retries = 0;
            this.client = new TcpClient(AddressFamily.InterNetwork);
            if (this.addresses.Length == 0)
            {
                Dns.BeginGetHostAddresses(this.hostNameOrAddress, new AsyncCallback(this.HostResolvedCallback), null);
                return;
            }
            this.BeginConnect();
        }

        private void HostResolvedCallback(IAsyncResult asyncResult)
        {
            try
            {
                // Only IPv4 results are kept, to match the InterNetwork client. A lookup failure
                // is reported as a connect exception and stops the connect.
                this.addresses = Array.FindAll(Dns.EndGetHostAddresses(asyncResult), a => a.AddressFamily == AddressFamily.InterNetwork);
            }
            catch (Exception e)
            {
                ReportClientConnectException(e);
                return;
            }
            this.BeginConnect();
        }

        private void BeginConnect()
        {
            try
            {
                // An exception thrown while starting a connect is reported at once, without
                // retrying. Only failures in the callback are retried.
                client.BeginConnect(this.addresses, this.port, new AsyncCallback(this.ClientConnectCallback), null);
            }
            catch (Exception e)
            {
                ReportClientConnectException(e);
            }
        }

        protected virtual Stream GetStream()
        {
            return client.GetStream();
        }

        public virtual void Close()
        {
            if (client != null)
            {
                client.Close();
            }
        }

        protected virtual void ClientConnectCallback(IAsyncResult asyncResult)
        {
            try
            {
                client.EndConnect(asyncResult);
            }
            catch (Exception e)
            {
                // Three attempts in all: after the first and second failures a new client is
                // tried, and the third failure is reported. The new TcpClient is needed because a
                // closed one can't connect again.
                this.retries++;
                if (this.retries < 3)
                {
                    this.client.Close();
                    this.client = new TcpClient(AddressFamily.InterNetwork);
                    this.BeginConnect();
                }
                else
                {
                    ReportClientConnectException(e);
                }
                return;
            }
            this.SetConnected();
        }

        protected void ReportClientConnectException(Exception e)
        {
            var handler = ClientConnectException;
            if (handler != null)
            {
                handler(this, new ExceptionEventArgs(e));
            }
        }

        protected void SetConnected()
        {
            try
            {
                this.stream = GetStream();
            }
            catch (Exception e)
            {
                ReportClientConnectException(e);
                return;
            }
            // Set before ClientConnected so handlers can already call Write. The read loop starts
            // after the handlers return.
            connected = true;
            var handler = ClientConnected;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            BeginRead();
        }

        private void BeginRead()
        {
            try
            {
                stream.BeginRead(readBuffer, 0, readBuffer.Length, new AsyncCallback(this.ReadCallback), null);
            }
            catch (Exception e)
            {
                Disconnected(ClientReadException, e);
            }
        }

        private void ReadCallback(IAsyncResult asyncResult)
        {
            int read;
            try
            {
                read = stream.EndRead(asyncResult);
            }
            catch (Exception e)
            {
                Disconnected(ClientReadException, e);
                return;
            }
            // A zero-byte read means the remote side closed the connection. It disconnects without
            // an exception event.
            if (read <= 0)
            {
                Disconnected(null, null);
                return;
            }
            // The shared buffer is copied so handlers can keep the data after the next read
            // overwrites it.
            var data = new byte[read];
            Array.Copy(readBuffer, data, read);
            var handler = DataRead;
            if (handler != null)
            {
                handler(this, new DataReadEventArgs(data));
            }
            BeginRead();
        }

        public Guid Write(byte[] data)
        {
            var guid = Guid.NewGuid();
            lock (sync)
            {
                writeQueue.Enqueue(new KeyValuePair<Guid, byte[]>(guid, data));
                // If a write is already running, the new buffer waits in the queue. Otherwise this
                // call claims writing and starts the chain outside the lock.
                if (writing)
                {
                    return guid;
                }
                writing = true;
            }
            WriteNext();
            return guid;
        }

        private void WriteNext()
        {
            KeyValuePair<Guid, byte[]> next;
            lock (sync)
            {
                // Ends the chain when the queue is empty or the connection is gone, and clearing
                // writing lets the next Write restart it. Buffers written before the connection is
                // up stay queued until a later Write call.
                if (writeQueue.Count == 0 || !connected)
                {
                    writing = false;
                    return;
                }
                // Peek rather than Dequeue, so the buffer leaves the queue only after EndWrite
                // succeeds in WriteCallback.
                next = writeQueue.Peek();
            }
            try
            {
                stream.BeginWrite(next.Value, 0, next.Value.Length, new AsyncCallback(this.WriteCallback), next.Key);
            }
            catch (Exception e)
            {
                Disconnected(ClientWriteException, e);
            }
        }

        private void WriteCallback(IAsyncResult asyncResult)
        {
            try
            {
                stream.EndWrite(asyncResult);
            }
            catch (Exception e)
            {
                Disconnected(ClientWriteException, e);
                return;
            }
            lock (sync)
            {
                writeQueue.Dequeue();
            }
            var handler = DataWritten;
            if (handler != null)
            {
                // The Guid passed as state to BeginWrite tells which Write call this completion
                // belongs to.
                handler(this, new DataWrittenEventArgs((Guid)asyncResult.AsyncState));
            }
            WriteNext();
        }

        private void Disconnected(EventHandler<ExceptionEventArgs> exceptionHandler, Exception e)
        {
            lock (sync)
            {
                // Only the first failure runs the rest, so events fire once per connection. A
                // later failure from the other pending read or write finds connected false and
                // returns.
                if (!connected)
                {
                    return;
                }
                connected = false;
                writing = false;
                writeQueue.Clear();
            }
            // Null for a remote close, so in that case only ClientDisconnected is raised.
            if (exceptionHandler != null)
            {
                exceptionHandler(this, new ExceptionEventArgs(e));
            }
            this.Close();
            var handler = ClientDisconnected;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
