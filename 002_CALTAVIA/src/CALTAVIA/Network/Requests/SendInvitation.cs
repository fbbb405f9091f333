/*
 * Sends an invitation to the player whose id goes under "playerId".
 */
namespace CALTAVIA.Network.Requests {
    public class SendInvitation : AbstractRequest
    {
        public string action
        {
            get
            {
                return "invitationSend";
            }
        }

        public SendInvitation(long playerId)
        {
            Params["playerId"] = playerId;
        }
    }
}
