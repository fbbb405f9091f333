/*
 * Fetches the alliance store; no parameters are set.
 */
namespace CALTAVIA.Network.Requests {
    public class GetAllianceStore : AbstractRequest
    {
        public string action
        {
            get
            {
                return "getAllianceStore";
            }
        }

        public GetAllianceStore() {}
    }
}
