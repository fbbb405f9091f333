/*
 * Builds the iapApple request, sending the receipt, transaction id, price, currency and id as
 * strings.
 */
namespace CALTAVIA.Network.Requests
{
    public class IapApple : AbstractRequest
    {
        public IapApple(string receipt, string transactionId, string price, string currency, string id)
        {
            this.Params["receipt"] = receipt;
            this.Params["transactionId"] = transactionId;
            this.Params["price"] = price;
            this.Params["currency"] = currency;
            // The product id goes under "id" here, while IapGoogle stores it under "productId".
            this.Params["id"] = id;
        }

        public string action
        {
            get { return "iapApple"; }
        }
    }
}
