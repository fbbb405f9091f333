/*
 * Builds the renamePlayer request, always sending the new name.
 */
namespace CALTAVIA.Network.Requests
{
    public class RenamePlayer : AbstractRequest
    {
        public RenamePlayer(string name, bool useCredits)
        {
            this.Params["name"] = name;
            // useCredits is added only when true.
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "renamePlayer"; }
        }
    }
}
