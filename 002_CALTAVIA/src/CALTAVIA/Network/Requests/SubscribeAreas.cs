/*
 * Builds the subscribeAreas request, always sending the areas array as passed.
 */
namespace CALTAVIA.Network.Requests
{
    public class SubscribeAreas : AbstractRequest
    {
        public SubscribeAreas(string[] areas, bool confirm)
        {
            this.Params["areas"] = areas;
            // confirm is added only when true.
            if (confirm) { this.Params["confirm"] = confirm; }
        }

        public string action
        {
            get { return "subscribeAreas"; }
        }
    }
}
