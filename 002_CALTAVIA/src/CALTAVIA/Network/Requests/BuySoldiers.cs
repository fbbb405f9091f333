/*
 * Builds the buySoldiers request, which carries no Params entries.
 */
namespace CALTAVIA.Network.Requests
{
    public class BuySoldiers : AbstractRequest
    {
        public BuySoldiers()
        {
        }

        public string action
        {
            get { return "buySoldiers"; }
        }
    }
}
