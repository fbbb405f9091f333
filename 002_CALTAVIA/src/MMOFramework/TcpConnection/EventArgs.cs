using System;
using System.Text;

namespace MMOFramework.TcpConnection
{
   // Captures an exception from a background I/O thread.
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception ex)
        {
            Exception = ex;
        }
        public Exception Exception { get; private set; }
    }

   // Captures data read from a stream
    public class DataReadEventArgs : EventArgs
    {
        public DataReadEventArgs(byte[] data)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            // The array is kept by reference, not copied, so a reused buffer changes Data but not
            // DataDecoded.
            Data = data;
            // Invalid UTF-8 sequences become U+FFFD instead of throwing; a null array throws.
            DataDecoded = encoding.GetString(data);
        }
        public byte[] Data { get; private set; }
        public string DataDecoded { get; private set; }
    }

   // Capture data written by a background thread
    public class DataWrittenEventArgs : EventArgs
    {
        public DataWrittenEventArgs(Guid guid)
        {
            Guid = guid;
        }
        public Guid Guid { get; private set; }
    }
}
