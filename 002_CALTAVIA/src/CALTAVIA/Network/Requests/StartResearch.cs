/*
 * Builds the startResearch request, always sending the research key.
 */
namespace CALTAVIA.Network.Requests
{
    public class StartResearch : AbstractRequest
    {
        public StartResearch(string key, bool instantly)
        {
            this.Params["key"] = key;
            // instantly is added only when true.
            if (instantly) { this.Params["instantly"] = instantly; }
        }

        public string action
        {
            get { return "startResearch"; }
        }
    }
}
