/*
 * Claims an alliance gift by id.
 */
namespace CALTAVIA.Network.Requests {
    public class ClaimAllianceGift : AbstractRequest
    {
        public string action
        {
            get
            {
                return "giftClaim";
            }
        }

        public ClaimAllianceGift(string id)
        {
            // A null id leaves Params without "id" instead of sending null.
            if(id != null)
            {
                Params["id"] = id;
            }
        }
    }
}
