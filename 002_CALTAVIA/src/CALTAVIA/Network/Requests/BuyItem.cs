/*
 * Builds the buyItem request, sending the item key under "key".
 */
namespace CALTAVIA.Network.Requests
{
    public class BuyItem : AbstractRequest
    {
        public BuyItem(string key)
        {
            this.Params["key"] = key;
        }

        public string action
        {
            get { return "buyItem"; }
        }
    }
}
