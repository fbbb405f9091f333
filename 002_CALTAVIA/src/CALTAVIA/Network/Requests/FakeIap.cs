/*
 * Builds the fakeIap request, sending only the product string under "product".
 */
namespace CALTAVIA.Network.Requests
{
    public class FakeIap : AbstractRequest
    {
        public FakeIap(string product)
        {
            this.Params["product"] = product;
        }

        public string action
        {
            get { return "fakeIap"; }
        }
    }
}
