/*
 * Builds the getMessageBodies request, always sending the header id.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetMessageBodies : AbstractRequest
    {
        public GetMessageBodies(string headerId, bool acknowledge)
        {
            this.Params["headerId"] = headerId;
            // acknowledge is added only when true.
            if (acknowledge) { this.Params["acknowledge"] = acknowledge; }
        }

        public string action
        {
            get { return "getMessageBodies"; }
        }
    }
}
