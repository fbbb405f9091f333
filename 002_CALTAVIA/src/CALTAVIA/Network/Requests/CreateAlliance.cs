/*
 * Builds the request that creates an alliance from tag, name, description, motd and join mode.
 */
namespace CALTAVIA.Network.Requests {
    using CALTAVIA.Network.Objects;

    public class CreateAlliance : AbstractRequest
    {
        public string action
        {
            get
            {
                return "createAlliance";
            }
        }

        public CreateAlliance(string tag, string name, string description, string motd, JoinModeType joinMode)
        {
            Params["tag"] = tag;
            Params["name"] = name;
            Params["description"] = description;
            Params["motd"] = motd;
            // The enum goes out as its int value, the same way UpdateAllianceJoinMode sends it.
            Params["joinMode"] = (int)joinMode;
        }
    }
}
