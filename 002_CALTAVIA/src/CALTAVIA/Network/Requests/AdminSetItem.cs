/*
 * Builds the adminSetItem request; the item key and quantity are both always present in Params.
 */
namespace CALTAVIA.Network.Requests
{
    public class AdminSetItem : AbstractRequest
    {
        public AdminSetItem(string itemKey, int itemQty)
        {
            this.Params["itemKey"] = itemKey;
            this.Params["itemQty"] = itemQty;
        }

        public string action
        {
            get { return "adminSetItem"; }
        }
    }
}
