/*
 * Replaces the alliance description; the given string is sent as-is under "description".
 */
namespace CALTAVIA.Network.Requests {
    public class UpdateAllianceDescription : AbstractRequest
    {
        public string action
        {
            get
            {
                return "updateAllianceDescription";
            }
        }

        public UpdateAllianceDescription(string description)
        {
            Params["description"] = description;
        }
    }
}
