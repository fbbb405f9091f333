/*
 * Joins the alliance given by id.
 */
namespace CALTAVIA.Network.Requests {
    public class JoinAlliance: AbstractRequest
    {
        public string action
        {
            get
            {
                return "joinAlliance";
            }
        }

        public JoinAlliance(long allianceId, string token)
        {
            Params["id"] = allianceId;

            // The token is optional and is omitted from Params when null.
            if(token != null)
            {
                Params["token"] = token;
            }
        }
    }
}
