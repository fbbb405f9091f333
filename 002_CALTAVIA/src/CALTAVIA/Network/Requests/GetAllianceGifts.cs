/*
 * Requests alliance gift data; the request carries no parameters.
 */
namespace CALTAVIA.Network.Requests {
    public class GetAllianceGifts : AbstractRequest
    {
        public string action
        {
            get
            {
                return "giftData";
            }
        }

        public GetAllianceGifts() {}
    }
}
