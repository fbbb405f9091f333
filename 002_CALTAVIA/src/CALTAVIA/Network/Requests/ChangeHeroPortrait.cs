/*
 * Builds the changeHeroPortrait request, always sending portraitId.
 */
namespace CALTAVIA.Network.Requests
{
    public class ChangeHeroPortrait : AbstractRequest
    {
        public ChangeHeroPortrait(int portraitId, bool useCredits)
        {
            this.Params["portraitId"] = portraitId;
            // useCredits is added only when true; otherwise only portraitId is sent.
            if (useCredits) { this.Params["useCredits"] = useCredits; }
        }

        public string action
        {
            get { return "changeHeroPortrait"; }
        }
    }
}
