/*
 * Builds a boost request for one vehicle slot, optionally paid with credits.
 */
namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Boost equipment request.
    /// </summary>
    public class BoostEquipment : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BoostEquipment(long vehicleId, int slotIndex, bool useCredits)
        {
            Params["vehicleId"] = vehicleId;
            Params["slotIndex"] = slotIndex;
            // The flag is added only when true, so false sends no useCredits entry at all.
            if (useCredits) Params["useCredits"] = useCredits;
        }

        public string action { get { return "equipmentBoost"; } }
    }
}
