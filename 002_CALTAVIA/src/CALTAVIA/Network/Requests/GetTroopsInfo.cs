/*
 * Builds a getTroopsInfo request that sends the given troopsId string, unchanged, in Params.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetTroopsInfo : AbstractRequest
    {
        public GetTroopsInfo(string troopsId)
        {
            this.Params["troopsId"] = troopsId;
        }

        public string action
        {
            get { return "getTroopsInfo"; }
        }
    }
}
