/*
 * Sends help with no parameters attached.
 */
namespace CALTAVIA.Network.Requests {
    public class SendHelp: AbstractRequest
    {
        public string action
        {
            get
            {
                return "sendHelp";
            }
        }

        public SendHelp() {}
    }
}
