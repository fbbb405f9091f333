/*
 * Restocks an alliance store item, with the same key and count parameters as BuyAllianceStore but
 * a different action.
 */
namespace CALTAVIA.Network.Requests {
    public class RestockAllianceStore : AbstractRequest
    {
        public string action
        {
            get
            {
                return "restockAllianceStore";
            }
        }

        public RestockAllianceStore(string itemKey, int itemCount)
        {
            Params["key"] = itemKey;
            Params["count"] = itemCount;
        }
    }
}
