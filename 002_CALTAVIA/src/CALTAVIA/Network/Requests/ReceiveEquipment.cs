/*
 * Builds an equipment-receive request whose only possible parameter is the credits flag.
 */
namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Receive equipment request.
    /// </summary>
    public class ReceiveEquipment : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReceiveEquipment(bool useCredits)
        {
            // When false, no parameter is set at all.
            if (useCredits) Params["useCredits"] = useCredits;
        }

        public string action { get { return "equipmentReceive"; } }
    }
}
