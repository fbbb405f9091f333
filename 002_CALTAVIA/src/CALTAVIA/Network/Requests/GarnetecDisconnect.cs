/*
 * Builds a garnetecDisconnect request with no parameters, because the constructor adds nothing to
 * Params.
 */
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Requests
{
    public class GarnetecDisconnect : AbstractRequest
    {
        public GarnetecDisconnect()
        {
        }

        public string action
        {
            get { return "garnetecDisconnect"; }
        }
    }
}
