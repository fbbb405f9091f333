/*
 * Builds the hireUnits request, always sending the unit key and unit count.
 */
namespace CALTAVIA.Network.Requests
{
    public class HireUnits : AbstractRequest
    {
        public HireUnits(string unitKey, int unitCount, bool instantly)
        {
            this.Params["unitKey"] = unitKey;
            this.Params["unitCount"] = unitCount;
            // instantly is added only when true, so a normal hire sends two entries.
            if (instantly) { this.Params["instantly"] = instantly; }
        }

        public string action
        {
            get { return "hireUnits"; }
        }
    }
}
