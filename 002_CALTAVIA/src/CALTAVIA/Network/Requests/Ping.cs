namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Data for Ping request.
    /// Request sent to the server when:the client samples the server clock
    /// The server answers with a Pong message carrying the clientTime back.
    /// Action testing from endpoint: ping
    /// </summary>
    public class Ping : AbstractRequest
    {
        public Ping(long clientTime)
        {
            this.Params["clientTime"] = clientTime;
        }

        public string action
        {
            get
            {
                return "ping";
            }
        }
    }
}
