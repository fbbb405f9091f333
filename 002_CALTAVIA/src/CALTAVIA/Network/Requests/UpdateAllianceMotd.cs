/*
 * Updates the alliance motd, sending the string under "motd" with action "updateAllianceMotd".
 */
namespace CALTAVIA.Network.Requests {
    public class UpdateAllianceMotd : AbstractRequest
    {
        public string action
        {
            get
            {
                return "updateAllianceMotd";
            }
        }

        public UpdateAllianceMotd(string motd)
        {
            Params["motd"] = motd;
        }
    }
}
