/*
 * Builds the getAssignedTitles request, whose only entry is the player id.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetAssignedTitles : AbstractRequest
    {
        public GetAssignedTitles(long playerId)
        {
            this.Params["playerId"] = playerId;
        }

        public string action
        {
            get { return "getAssignedTitles"; }
        }
    }
}
