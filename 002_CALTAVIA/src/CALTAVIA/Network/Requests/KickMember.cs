/*
 * Removes from the alliance the member whose id is sent under "memberId".
 */
namespace CALTAVIA.Network.Requests {
    public class KickMember : AbstractRequest
    {
        public string action
        {
            get
            {
                return "memberKick";
            }
        }

        public KickMember(long memberId)
        {
            Params["memberId"] = memberId;
        }
    }
}
