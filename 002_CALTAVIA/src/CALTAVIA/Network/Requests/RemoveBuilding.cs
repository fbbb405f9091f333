/*
 * Builds the removeBuilding request, always sending the building id.
 */
namespace CALTAVIA.Network.Requests
{
    public class RemoveBuilding : AbstractRequest
    {
        public RemoveBuilding(long buildingId, bool instantly, bool useCredits)
        {
            this.Params["buildingId"] = buildingId;
            // Each flag is added only when true, independently of the other.
            if (instantly) { this.Params["instantly"] = instantly; }
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "removeBuilding"; }
        }
    }
}
