/*
 * Builds the setAdmin request; enabled is always sent, false included, unlike the optional flags
 * in other requests.
 */
namespace CALTAVIA.Network.Requests
{
    public class SetAdmin : AbstractRequest
    {
        public SetAdmin(bool enabled)
        {
            this.Params["enabled"] = enabled;
        }

        public string action
        {
            get { return "setAdmin"; }
        }
    }
}
