/*
 * Builds the dispatchTroops request, always sending the vehicle id, the target x and y, and the
 * troops map keyed by string.
 */
using System.Collections.Generic;

namespace CALTAVIA.Network.Requests
{
    public class DispatchTroops : AbstractRequest
    {
        public DispatchTroops(int vehicleId, int x, int y, IDictionary<string, int> troops, bool hero, int[] boostIds, bool shieldLossOk)
        {
            this.Params["vehicleId"] = vehicleId;
            this.Params["x"] = x;
            this.Params["y"] = y;
            // The troops map is stored as passed, while hero, boostIds and shieldLossOk are the
            // optional entries.
            this.Params["troops"] = troops;
            if (hero) { this.Params["hero"] = hero; }
            // boostIds is left out only when null; an empty array is still sent.
            if (boostIds != null) { this.Params["boostIds"] = boostIds; }
            if (shieldLossOk) { this.Params["shieldLossOk"] = shieldLossOk; }
        }

        public string action
        {
            get { return "dispatchTroops"; }
        }
    }
}
