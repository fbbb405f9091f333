/*
 * Builds a recallTroops request carrying troopsId, plus the free and useCredits flags only when
 * they are true.
 */
namespace CALTAVIA.Network.Requests
{
    public class RecallTroops : AbstractRequest
    {
        public RecallTroops(string troopsId, bool free, bool useCredits)
        {
            this.Params["troopsId"] = troopsId;
            // A false flag is never written, so Params contains only the flags that are true.
            if (free) { this.Params["free"] = free; }
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "recallTroops"; }
        }
    }
}
