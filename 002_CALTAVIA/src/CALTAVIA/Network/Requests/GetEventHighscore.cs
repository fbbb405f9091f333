namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Event highscore request.
    /// </summary>
    public class GetEventHighscore : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GetEventHighscore(long eventId)
        {
            // The event id is sent under the plain key id.
            Params["id"] = eventId;
        }

        public string action { get { return "eventHighscore"; } }
    }
}
