/*
 * Builds the getWorldInfo request, which carries no Params entries.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetWorldInfo : AbstractRequest
    {
        public GetWorldInfo()
        {
        }

        public string action
        {
            get { return "getWorldInfo"; }
        }
    }
}
