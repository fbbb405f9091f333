/*
 * Buys itemCount of one alliance store item, sending the item key and the count as an int in
 * Params.
 */
namespace CALTAVIA.Network.Requests {
    public class BuyAllianceStore : AbstractRequest
    {
        public string action
        {
            get
            {
                return "buyFromAllianceStore";
            }
        }

        public BuyAllianceStore(string itemKey, int itemCount)
        {
            Params["key"] = itemKey;
            Params["count"] = itemCount;
        }
    }
}
