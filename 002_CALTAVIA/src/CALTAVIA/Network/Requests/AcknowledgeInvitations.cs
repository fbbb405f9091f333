/*
 * Marks several invitations read in one request by putting the whole id array under
 * "invitationIds".
 */
namespace CALTAVIA.Network.Requests {
    public class AcknowledgeInvitations : AbstractRequest
    {
        public string action
        {
            get
            {
                return "invitationMarkRead";
            }
        }

        public AcknowledgeInvitations(string[] ids)
        {
            Params["invitationIds"] = ids;
        }
    }
}
