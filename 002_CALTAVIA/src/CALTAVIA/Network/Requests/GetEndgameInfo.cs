namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Get endgame status request.
    /// </summary>
    public class GetEndgameInfo : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GetEndgameInfo()
        {
        }

        /// <summary>
        /// Server action name for this request; it differs from the class name and must match the
        /// server exactly.
        /// </summary>
        public string action { get { return "getEndgameStatus"; } }
    }
}
