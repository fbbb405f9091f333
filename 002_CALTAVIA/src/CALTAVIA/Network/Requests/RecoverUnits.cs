/*
 * Builds the recoverUnits request, always sending the units dictionary, which maps unit keys to
 * counts.
 */
using System.Collections.Generic;

namespace CALTAVIA.Network.Requests
{
    public class RecoverUnits : AbstractRequest
    {
        public RecoverUnits(Dictionary<string, int> units, bool instantly)
        {
            this.Params["units"] = units;
            // instantly is added only when true.
            if (instantly) { this.Params["instantly"] = instantly; }
        }

        public string action
        {
            get { return "recoverUnits"; }
        }
    }
}
