/*
 * Builds a request to empty one slot of a vehicle.
 */
namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Remove equipment request.
    /// </summary>
    public class RemoveEquipment : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RemoveEquipment(long vehicleId, int slotIndex)
        {
            Params["vehicleId"] = vehicleId;
            // Uses the same vehicleId and slotIndex keys as the assign and boost requests.
            Params["slotIndex"] = slotIndex;
        }

        public string action { get { return "equipmentRemove"; } }
    }
}
