/*
 * Builds the dispatchResources request to a target player, sending up to five resource amounts.
 */
namespace CALTAVIA.Network.Requests
{
    public class DispatchResources : AbstractRequest
    {
        public DispatchResources(long targetPlayerId, long type1, long type2, long type3, long type4, long type5, bool shieldLossOk)
        {
            this.Params["targetPlayerId"] = targetPlayerId;
            // Each amount is sent only when above zero, so (id, 500, 0, 0, 0, 0, false) sends only
            // targetPlayerId and TYPE_1 = 500.
            if (type1 > 0) { this.Params["TYPE_1"] = type1; }
            if (type2 > 0) { this.Params["TYPE_2"] = type2; }
            if (type3 > 0) { this.Params["TYPE_3"] = type3; }
            if (type4 > 0) { this.Params["TYPE_4"] = type4; }
            if (type5 > 0) { this.Params["TYPE_5"] = type5; }
            // shieldLossOk is left out unless it is true.
            if (shieldLossOk) { this.Params["shieldLossOk"] = shieldLossOk; }
        }

        public string action
        {
            get { return "dispatchResources"; }
        }
    }
}
