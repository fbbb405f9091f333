/*
 * Builds the upgradeBuilding request, always sending the building id.
 */
namespace CALTAVIA.Network.Requests
{
    public class UpgradeBuilding : AbstractRequest
    {
        public UpgradeBuilding(long buildingId, bool instantly)
        {
            this.Params["buildingId"] = buildingId;
            // instantly is added only when true.
            if (instantly) { this.Params["instantly"] = instantly; }
        }

        public string action
        {
            get { return "upgradeBuilding"; }
        }
    }
}
