/*
 * Builds the getPolls request with empty Params.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetPolls : AbstractRequest
    {
        public GetPolls()
        {
        }

        public string action
        {
            get { return "getPolls"; }
        }
    }
}
