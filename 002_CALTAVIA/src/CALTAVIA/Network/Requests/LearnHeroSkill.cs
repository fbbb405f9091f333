/*
 * Builds the learnHeroSkill request, always sending the skill key.
 */
namespace CALTAVIA.Network.Requests
{
    public class LearnHeroSkill : AbstractRequest
    {
        public LearnHeroSkill(string key, bool maximise)
        {
            this.Params["key"] = key;
            // maximise is added only when true.
            if (maximise) { this.Params["maximise"] = maximise; }
        }

        public string action
        {
            get { return "learnHeroSkill"; }
        }
    }
}
