/*
 * Builds the getMessageHeaders request; a null afterId sends no Params, and otherwise afterId is
 * the only entry.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetMessageHeaders : AbstractRequest
    {
        public GetMessageHeaders(string afterId)
        {
            if (afterId != null) { this.Params["afterId"] = afterId; }
        }

        public string action
        {
            get { return "getMessageHeaders"; }
        }
    }
}
