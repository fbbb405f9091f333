/*
 * Builds the acknowledgeReports request, always sending reportId in Params.
 */
namespace CALTAVIA.Network.Requests
{
    public class AcknowledgeReports : AbstractRequest
    {
        public AcknowledgeReports(string reportId, bool all)
        {
            this.Params["reportId"] = reportId;
            // all is added only when true, so false leaves the key out.
            if (all) { this.Params["all"] = all; }
        }

        public string action
        {
            get { return "acknowledgeReports"; }
        }
    }
}
