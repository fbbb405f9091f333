/*
 * Builds a facebookDisconnect request that carries the caller's Facebook access token in the
 * accessToken parameter.
 */
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Requests
{
    public class FacebookDisconnect : AbstractRequest
    {
        public FacebookDisconnect(string accessToken)
        {
            Params["accessToken"] = accessToken;
        }

        public string action
        {
            get { return "facebookDisconnect"; }
        }
    }
}
