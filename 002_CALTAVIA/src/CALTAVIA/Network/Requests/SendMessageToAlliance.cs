/*
 * Builds the sendMessageToAlliance request, always sending the subject and body.
 */
namespace CALTAVIA.Network.Requests
{
    public class SendMessageToAlliance : AbstractRequest
    {
        public SendMessageToAlliance(string subject, string body, bool toLeaders)
        {
            this.Params["subject"] = subject;
            this.Params["body"] = body;
            // toLeaders is added only when true.
            if (toLeaders) { this.Params["toLeaders"] = toLeaders; }
        }

        public string action
        {
            get { return "sendMessageToAlliance"; }
        }
    }
}
