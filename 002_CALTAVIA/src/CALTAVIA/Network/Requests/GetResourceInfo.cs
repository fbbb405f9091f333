/*
 * Builds a getResourceInfo request whose Params hold the x and y values passed to the constructor.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetResourceInfo : AbstractRequest
    {
        public GetResourceInfo(int x, int y)
        {
            this.Params["x"] = x;
            this.Params["y"] = y;
        }

        public string action
        {
            get { return "getResourceInfo"; }
        }
    }
}
