namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Facebook connect request.
    /// </summary>
    public class FacebookConnect : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FacebookConnect(string accessToken)
        {
            // Passes the Facebook access token to the server for account linking.
            Params["accessToken"] = accessToken;
        }

        /// <summary>
        /// Server action name; it must match exactly.
        /// </summary>
        public string action { get { return "facebookConnect"; } }
    }
}
