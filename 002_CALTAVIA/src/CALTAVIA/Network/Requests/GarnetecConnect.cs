namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Garnetec connect request.
    /// </summary>
    public class GarnetecConnect : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GarnetecConnect(string accessToken)
        {
            // Passes the Garnetec access token to the server for account linking.
            Params["accessToken"] = accessToken;
        }

        public string action { get { return "garnetecConnect"; } }
    }
    
    /// <summary>
    /// Garnetec profile request.
    /// </summary>
    public class GarnetecProfile : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GarnetecProfile()
        {
        }

        /// <summary>
        /// Takes no parameters; the reply arrives as the GarnetecProfile message.
        /// </summary>
        public string action { get { return "garnetecProfile"; } }
    }
}
