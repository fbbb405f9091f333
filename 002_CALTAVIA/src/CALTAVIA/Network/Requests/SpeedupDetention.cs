/*
 * Builds the speedupDetention request, whose only entry is the item key.
 */
namespace CALTAVIA.Network.Requests
{
    public class SpeedupDetention : AbstractRequest
    {
        public SpeedupDetention(string itemKey)
        {
            this.Params["itemKey"] = itemKey;
        }

        public string action
        {
            get { return "speedupDetention"; }
        }
    }
}
