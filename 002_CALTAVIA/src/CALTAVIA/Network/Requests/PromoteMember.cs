/*
 * Promotes the member named by "memberId"; it is the counterpart of DemoteMember.
 */
namespace CALTAVIA.Network.Requests {
    public class PromoteMember : AbstractRequest
    {
        public string action
        {
            get
            {
                return "memberPromote";
            }
        }

        public PromoteMember(long memberId)
        {
            Params["memberId"] = memberId;
        }
    }
}
