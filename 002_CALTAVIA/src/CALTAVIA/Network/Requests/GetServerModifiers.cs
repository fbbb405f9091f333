/*
 * Builds the getServerModifiers request, whose only entry is the player id.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetServerModifiers : AbstractRequest
    {
        public GetServerModifiers(long playerId)
        {
            this.Params["playerId"] = playerId;
        }

        public string action
        {
            get { return "getServerModifiers"; }
        }
    }
}
