/*
 * Builds the createBuilding request, always sending the slot id and building type.
 */
namespace CALTAVIA.Network.Requests
{
    public class CreateBuilding : AbstractRequest
    {
        public CreateBuilding(int slotId, string buildingType, bool instantly)
        {
            this.Params["slotId"] = slotId;
            this.Params["buildingType"] = buildingType;
            // instantly appears only when true, so a normal build sends slotId and buildingType
            // alone.
            if (instantly) { this.Params["instantly"] = instantly; }
        }

        public string action
        {
            get { return "createBuilding"; }
        }
    }
}
