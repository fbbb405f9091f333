/*
 * Builds the iapGoogle request in one of two ways: from six strings in a single call, or empty and
 * then filled key by key through SetPurchaseParameter. Both ways write into the same Params
 * dictionary.
 */
namespace CALTAVIA.Network.Requests
{
    public class IapGoogle : AbstractRequest, TorriRio.ServerPurchase
    {
        /// <summary>
        /// Leaves Params empty until SetPurchaseParameter adds entries.
        /// </summary>
        public IapGoogle()
        {
        }

        public IapGoogle(string token, string data, string signature, string price, string currency, string id)
        {
            this.Params["token"] = token;
            this.Params["data"] = data;
            this.Params["signature"] = signature;
            this.Params["price"] = price;
            this.Params["currency"] = currency;
            this.Params["productId"] = id;
        }

        /// <summary>
        /// Writing a key that already exists overwrites its value, including keys set by the
        /// six-argument constructor.
        /// </summary>
        public void SetPurchaseParameter(string key, object value)
        {
            this.Params[key] = value;
        }

        public string action
        {
            get { return "iapGoogle"; }
        }
    }
}
