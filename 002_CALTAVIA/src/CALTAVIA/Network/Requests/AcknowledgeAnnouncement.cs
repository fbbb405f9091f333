/*
 * Builds the acknowledgeAnnouncement request, placing the announcement id in Params under the key
 * "id".
 */
namespace CALTAVIA.Network.Requests
{
    public class AcknowledgeAnnouncement : AbstractRequest
    {
        public AcknowledgeAnnouncement(long announcementId)
        {
            this.Params["id"] = announcementId;
        }

        public string action
        {
            get { return "acknowledgeAnnouncement"; }
        }
    }
}
