/*
 * Builds the assignTitle request; the title key goes under the Params key "key", not titleKey.
 */
namespace CALTAVIA.Network.Requests
{
    public class AssignTitle : AbstractRequest
    {
        public AssignTitle(long playerId, string titleKey)
        {
            this.Params["playerId"] = playerId;
            this.Params["key"] = titleKey;
        }

        public string action
        {
            get { return "assignTitle"; }
        }
    }
}
