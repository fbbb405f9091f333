/*
 * Builds the getInjuredUnits request, which carries no Params entries.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetInjuredUnits : AbstractRequest
    {
        public GetInjuredUnits()
        {
        }

        public string action
        {
            get { return "getInjuredUnits"; }
        }
    }
}
