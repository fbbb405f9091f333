namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Upgrade equipment request.
    /// </summary>
    public class UpgradeEquipment : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name='key'>Item key.</param>
        public UpgradeEquipment(string key, bool useCredits)
        {
            // The item key is always sent; the credits flag is added only when true.
            Params["key"] = key;
            if (useCredits) Params["useCredits"] = useCredits;
        }

        /// <summary>
        /// The upgrade maps to the server's equipmentCreate action.
        /// </summary>
        public string action { get { return "equipmentCreate"; } }
    }
}
