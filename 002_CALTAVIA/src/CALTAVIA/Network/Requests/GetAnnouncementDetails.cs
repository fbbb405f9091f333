/*
 * Builds a request for one announcement's details by numeric id. The action string sent to the
 * server is sendAnnouncementDetails.
 */
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Requests
{
    public class GetAnnouncementDetails : AbstractRequest
    {
        public GetAnnouncementDetails(long id)
        {
            Params["id"] = id;
        }

        public string action
        {
            get { return "sendAnnouncementDetails"; }
        }
    }
}
