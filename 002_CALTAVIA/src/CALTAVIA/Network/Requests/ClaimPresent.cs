/*
 * Builds the claimPresent request; a null key leaves Params empty instead of sending a null entry.
 */
namespace CALTAVIA.Network.Requests
{
    public class ClaimPresent : AbstractRequest
    {
        public ClaimPresent(string key)
        {
            if (key != null) { this.Params["key"] = key; }
        }

        public string action
        {
            get { return "claimPresent"; }
        }
    }
}
