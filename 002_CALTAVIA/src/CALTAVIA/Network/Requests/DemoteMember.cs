/*
 * Demotes the alliance member whose id is sent under "memberId".
 */
namespace CALTAVIA.Network.Requests {
    public class DemoteMember : AbstractRequest
    {
        public string action
        {
            get
            {
                return "memberDemote";
            }
        }

        public DemoteMember(long memberId)
        {
            Params["memberId"] = memberId;
        }
    }
}
