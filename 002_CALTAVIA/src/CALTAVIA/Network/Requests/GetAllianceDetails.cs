/*
 * Requests details of one alliance, identified by the long id under "allianceId".
 */
namespace CALTAVIA.Network.Requests {
    public class GetAllianceDetails : AbstractRequest
    {
        public string action
        {
            get
            {
                return "getAllianceDetails";
            }
        }

        public GetAllianceDetails(long allianceId)
        {
            Params["allianceId"] = allianceId;
        }
    }
}
