/*
 * Leaves the current alliance; no parameters are needed.
 */
namespace CALTAVIA.Network.Requests {
    public class LeaveAlliance : AbstractRequest
    {
        public string action
        {
            get
            {
                return "leaveAlliance";
            }
        }

        public LeaveAlliance() {}
    }
}
