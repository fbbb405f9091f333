/*
 * Builds the dispatchSpy request, always sending the x and y coordinates.
 */
namespace CALTAVIA.Network.Requests
{
    public class DispatchSpy : AbstractRequest
    {
        public DispatchSpy(int x, int y, bool shieldLossOk)
        {
            this.Params["x"] = x;
            this.Params["y"] = y;
            // shieldLossOk is added only when true.
            if (shieldLossOk) { this.Params["shieldLossOk"] = shieldLossOk; }
        }

        public string action
        {
            get { return "dispatchSpy"; }
        }
    }
}
