/*
 * Builds the acknowledgeMessages request; the headerIds array is stored in Params exactly as
 * passed.
 */
namespace CALTAVIA.Network.Requests
{
    public class AcknowledgeMessages : AbstractRequest
    {
        public AcknowledgeMessages(string[] headerIds)
        {
            this.Params["headerIds"] = headerIds;
        }

        public string action
        {
            get { return "acknowledgeMessages"; }
        }
    }
}
