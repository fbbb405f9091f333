namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Get event status request.
    /// </summary>
    public class GetEventStatus : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GetEventStatus()
        {
        }
        
        /// <summary>
        /// Server action name; the request has no parameters.
        /// </summary>
        public string action { get { return "eventStatus"; } }
    }
}
