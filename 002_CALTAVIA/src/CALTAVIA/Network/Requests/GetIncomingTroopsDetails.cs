/*
 * Builds the getIncomingTroopsDetails request, whose only entry is the troops id string.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetIncomingTroopsDetails : AbstractRequest
    {
        public GetIncomingTroopsDetails(string troopsId)
        {
            this.Params["troopsId"] = troopsId;
        }

        public string action
        {
            get { return "getIncomingTroopsDetails"; }
        }
    }
}
