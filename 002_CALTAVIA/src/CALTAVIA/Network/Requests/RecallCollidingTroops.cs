/*
 * Builds the recallCollidingTroops request, whose only entry is the troops id string.
 */
namespace CALTAVIA.Network.Requests
{
    public class RecallCollidingTroops : AbstractRequest
    {
        public RecallCollidingTroops(string troopsId)
        {
            this.Params["troopsId"] = troopsId;
        }

        public string action
        {
            get { return "recallCollidingTroops"; }
        }
    }
}
