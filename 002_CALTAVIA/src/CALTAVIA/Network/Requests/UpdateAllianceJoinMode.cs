/*
 * Changes the alliance's join mode.
 */
namespace CALTAVIA.Network.Requests {
    using CALTAVIA.Network.Objects;

    public class UpdateAllianceJoinMode : AbstractRequest
    {
        public string action
        {
            get
            {
                return "updateAllianceJoinMode";
            }
        }

        public UpdateAllianceJoinMode(JoinModeType joinMode)
        {
            // Sent as the enum's int value, as CreateAlliance does.
            Params["joinMode"] = (int)joinMode;
        }
    }
}
