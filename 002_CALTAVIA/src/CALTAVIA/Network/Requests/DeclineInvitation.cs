/*
 * Declines one invitation, using the same "invitationId" parameter as AcceptInvitation but a
 * different action.
 */
namespace CALTAVIA.Network.Requests {
    public class DeclineInvitation : AbstractRequest
    {
        public string action
        {
            get
            {
                return "invitationDecline";
            }
        }

        public DeclineInvitation(string id)
        {
            Params["invitationId"] = id;
        }
    }
}
