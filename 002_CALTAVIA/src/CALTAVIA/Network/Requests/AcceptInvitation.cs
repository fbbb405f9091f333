/*
 * Asks the server to accept one invitation, sending its id under "invitationId" with action
 * "invitationAccept".
 */
namespace CALTAVIA.Network.Requests {
    public class AcceptInvitation : AbstractRequest
    {
        public string action
        {
            get
            {
                return "invitationAccept";
            }
        }

        public AcceptInvitation(string id)
        {
            Params["invitationId"] = id;
        }
    }
}
