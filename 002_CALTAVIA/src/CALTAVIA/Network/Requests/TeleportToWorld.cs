/*
 * Builds the teleportToWorld request, always sending the world id.
 */
namespace CALTAVIA.Network.Requests
{
    public class TeleportToWorld : AbstractRequest
    {
        public TeleportToWorld(int worldId, bool useCredits)
        {
            this.Params["worldId"] = worldId;
            // useCredits is added only when true.
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "teleportToWorld"; }
        }
    }
}
