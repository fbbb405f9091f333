using System.Collections.Generic;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Requests
{
    public enum RequestStatus
    {
        NEW,
        PENDING,
        EXECUTING,
        SUCCESS,
        ERROR
    }

    /// <summary>
    /// Base of every request. A request is sent as its own JSON: the subclass's action (a field or a
    /// property), Params and the id the server echoes as messageCount.
    /// </summary>
    public class AbstractRequest
    {
        public delegate void FinishedHandler(bool success);

        public Dictionary<string, object> Params;

        [JsonProperty("messageCount")]
        public long RequestId;

        [JsonIgnore]
        public RequestStatus Status = RequestStatus.NEW;

        [JsonIgnore]
        public string Error;

        [JsonIgnore]
        public Dictionary<string, string> ErrorDetails;

        [JsonIgnore]
        public bool Watched;

        private FinishedHandler finished;

        public AbstractRequest()
        {
            this.Params = new Dictionary<string, object>();
        }

        [JsonIgnore]
        public bool Finished
        {
            get { return Status == RequestStatus.SUCCESS || Status == RequestStatus.ERROR; }
        }

        /// <summary>
        /// A handler added to a request that has already finished is called at once.
        /// </summary>
        public event FinishedHandler OnFinished
        {
            add
            {
                if (Finished)
                {
                    value(Status == RequestStatus.SUCCESS);
                    return;
                }
                finished += value;
            }
            remove
            {
                finished -= value;
            }
        }

        public AbstractRequest watch()
        {
            Watched = true;
            return this;
        }

        public void Finish(RequestStatus status, string error, Dictionary<string, string> errorDetails)
        {
            if (Finished)
            {
                return;
            }
            Status = status;
            Error = error;
            ErrorDetails = errorDetails;
            var handler = finished;
            finished = null;
            if (handler != null)
            {
                handler(status == RequestStatus.SUCCESS);
            }
        }
    }
}
