/*
 * Asks for suggested alliances without any parameters.
 */
namespace CALTAVIA.Network.Requests {
    public class GetSuggestedAlliances : AbstractRequest
    {
        public string action
        {
            get
            {
                return "suggestAlliances";
            }
        }

        public GetSuggestedAlliances() {}
    }
}
