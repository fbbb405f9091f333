/*
 * Builds the getPlayerInfo request, whose only entry is the player id.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetPlayerInfo : AbstractRequest
    {
        public GetPlayerInfo(long playerId)
        {
            this.Params["playerId"] = playerId;
        }

        public string action
        {
            get { return "getPlayerInfo"; }
        }
    }
}
