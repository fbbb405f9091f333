/*
 * Builds the getPaymentProducts request; the store id and currency are both always sent.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetPaymentProducts : AbstractRequest
    {
        public GetPaymentProducts(string storeId, string currency)
        {
            this.Params["storeId"] = storeId;
            this.Params["currency"] = currency;
        }

        public string action
        {
            get { return "getPaymentProducts"; }
        }
    }
}
