/*
 * Builds the getReports request; limit is always sent, and afterId only when it is not null.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetReports : AbstractRequest
    {
        public GetReports(string afterId, int limit)
        {
            if (afterId != null) { this.Params["afterId"] = afterId; }
            this.Params["limit"] = limit;
        }

        public string action
        {
            get { return "getReports"; }
        }
    }
}
