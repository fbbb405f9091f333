/*
 * Builds the addToBlacklist request, sending both the player id and the player name in Params.
 */
namespace CALTAVIA.Network.Requests
{
    public class AddToBlacklist : AbstractRequest
    {
        public AddToBlacklist(long playerId, string playerName)
        {
            this.Params["playerId"] = playerId;
            this.Params["playerName"] = playerName;
        }

        public string action
        {
            get { return "addToBlacklist"; }
        }
    }
}
