/*
 * Builds the fireUnits request; the unit key and count are both always sent in Params.
 */
namespace CALTAVIA.Network.Requests
{
    public class FireUnits : AbstractRequest
    {
        public FireUnits(string unitKey, int unitCount)
        {
            this.Params["unitKey"] = unitKey;
            this.Params["unitCount"] = unitCount;
        }

        public string action
        {
            get { return "fireUnits"; }
        }
    }
}
