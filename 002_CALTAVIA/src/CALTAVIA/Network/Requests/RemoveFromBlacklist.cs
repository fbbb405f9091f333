/*
 * Builds the removeFromBlacklist request, whose only entry is the player id.
 */
namespace CALTAVIA.Network.Requests
{
    public class RemoveFromBlacklist : AbstractRequest
    {
        public RemoveFromBlacklist(long playerId)
        {
            this.Params["playerId"] = playerId;
        }

        public string action
        {
            get { return "removeFromBlacklist"; }
        }
    }
}
