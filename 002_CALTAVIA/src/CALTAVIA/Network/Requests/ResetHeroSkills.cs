/*
 * Builds the resetHeroSkills request; with useCredits false Params stays empty, and with true it
 * holds useCredits alone.
 */
namespace CALTAVIA.Network.Requests
{
    public class ResetHeroSkills : AbstractRequest
    {
        public ResetHeroSkills(bool useCredits)
        {
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "resetHeroSkills"; }
        }
    }
}
