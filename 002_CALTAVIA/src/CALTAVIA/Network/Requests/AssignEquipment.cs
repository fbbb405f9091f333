/*
 * Builds an equipment-assign request naming a vehicle, one of its slots and the item key to place
 * there.
 */
namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Assign equipment request.
    /// </summary>
    public class AssignEquipment : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AssignEquipment(long vehicleId, int slotIndex, string key)
        {
            Params["vehicleId"] = vehicleId;
            Params["slotIndex"] = slotIndex;
            // The item key is sent under "itemKey", not "key".
            Params["itemKey"] = key;
        }

        public string action { get { return "equipmentAssign"; } }
    }
}
