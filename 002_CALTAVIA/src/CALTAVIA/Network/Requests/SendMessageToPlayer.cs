/*
 * Builds the sendMessageToPlayer request in one of two forms: addressed by player id with a
 * subject, or tied to an existing header id. Both forms send the body.
 */
namespace CALTAVIA.Network.Requests
{
    public class SendMessageToPlayer : AbstractRequest
    {
        public SendMessageToPlayer(long playerId, string subject, string body)
        {
            this.Params["playerId"] = playerId;
            this.Params["subject"] = subject;
            this.Params["body"] = body;
        }

        /// <summary>
        /// This form sends only headerId and body, with no playerId or subject.
        /// </summary>
        public SendMessageToPlayer(string headerId, string body)
        {
            this.Params["headerId"] = headerId;
            this.Params["body"] = body;
        }

        public string action
        {
            get { return "sendMessageToPlayer"; }
        }
    }
}
