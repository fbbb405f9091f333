/*
 * Fetches invitations with an empty parameter set.
 */
namespace CALTAVIA.Network.Requests {
    public class GetInvitations : AbstractRequest
    {
        public string action
        {
            get
            {
                return "invitationGet";
            }
        }

        public GetInvitations() {}
    }
}
