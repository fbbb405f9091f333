/*
 * Builds the useItem request; the item key and count are both always sent.
 */
namespace CALTAVIA.Network.Requests
{
    public class UseItem : AbstractRequest
    {
        public UseItem(string itemKey, int count)
        {
            this.Params["itemKey"] = itemKey;
            this.Params["count"] = count;
        }

        public string action
        {
            get { return "useItem"; }
        }
    }
}
