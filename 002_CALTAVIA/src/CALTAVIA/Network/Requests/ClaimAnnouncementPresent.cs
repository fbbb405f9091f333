/*
 * Builds a claimAnnouncementPresent request that sends the announcement id as a string under the
 * id parameter.
 */
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Requests
{
    public class ClaimAnnouncementPresent : AbstractRequest
    {
        public ClaimAnnouncementPresent(string id)
        {
            Params["id"] = id;
        }

        public string action
        {
            get { return "claimAnnouncementPresent"; }
        }
    }
}
