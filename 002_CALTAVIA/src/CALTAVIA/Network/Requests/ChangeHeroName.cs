/*
 * Builds the changeHeroName request, always sending the new name.
 */
namespace CALTAVIA.Network.Requests
{
    public class ChangeHeroName : AbstractRequest
    {
        public ChangeHeroName(string name, bool useCredits)
        {
            this.Params["name"] = name;
            // useCredits is added only when true; false leaves the key out entirely.
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "changeHeroName"; }
        }
    }
}
