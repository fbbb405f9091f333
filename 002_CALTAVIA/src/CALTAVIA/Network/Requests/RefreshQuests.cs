/*
 * Builds the refreshQuests request; Params holds overrideItem only when it is not null and is
 * otherwise empty.
 */
namespace CALTAVIA.Network.Requests
{
    public class RefreshQuests : AbstractRequest
    {
        public RefreshQuests(string overrideItem)
        {
            if (overrideItem != null) { this.Params["overrideItem"] = overrideItem; }
        }

        public string action
        {
            get { return "refreshQuests"; }
        }
    }
}
