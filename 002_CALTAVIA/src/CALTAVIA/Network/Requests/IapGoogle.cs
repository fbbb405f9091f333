namespace CALTAVIA.Network.Requests
{
    public class IapGoogle : AbstractRequest
    {
        public IapGoogle(string token, string data, string signature, string price, string currency, string id)
        {
            this.Params["token"] = token;
            this.Params["data"] = data;
            this.Params["signature"] = signature;
            this.Params["price"] = price;
            this.Params["currency"] = currency;
            this.Params["id"] = id;
        }

        public string action
        {
            get { return "iapGoogle"; }
        }
    }
}
