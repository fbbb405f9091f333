/*
 * Builds the teleportTo request, always sending the x and y coordinates.
 */
namespace CALTAVIA.Network.Requests
{
    public class TeleportTo : AbstractRequest
    {
        public TeleportTo(int x, int y, bool useCredits)
        {
            this.Params["x"] = x;
            this.Params["y"] = y;
            // useCredits is added only when true.
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "teleportTo"; }
        }
    }
}
