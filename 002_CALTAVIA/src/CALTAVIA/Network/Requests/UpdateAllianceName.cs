/*
 * Renames the alliance; the tag and name are always sent together in one request.
 */
namespace CALTAVIA.Network.Requests {
    public class UpdateAllianceName : AbstractRequest
    {
        public string action
        {
            get
            {
                return "updateAllianceName";
            }
        }

        public UpdateAllianceName(string tag, string name)
        {
            Params["tag"] = tag;
            Params["name"] = name;
        }
    }
}
