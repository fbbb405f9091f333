/*
 * Builds a speedupTroops request that stores both troopsId and itemKey in Params exactly as given.
 */
namespace CALTAVIA.Network.Requests
{
    public class SpeedupTroops : AbstractRequest
    {
        public SpeedupTroops(string troopsId, string itemKey)
        {
            this.Params["troopsId"] = troopsId;
            this.Params["itemKey"] = itemKey;
        }

        public string action
        {
            get { return "speedupTroops"; }
        }
    }
}
