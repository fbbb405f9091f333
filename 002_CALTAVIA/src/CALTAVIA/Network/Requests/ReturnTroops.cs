/*
 * Builds a returnTroops request whose only parameter is the troopsId string given to the
 * constructor.
 */
namespace CALTAVIA.Network.Requests
{
    public class ReturnTroops : AbstractRequest
    {
        public ReturnTroops(string troopsId)
        {
            this.Params["troopsId"] = troopsId;
        }

        public string action
        {
            get { return "returnTroops"; }
        }
    }
}
