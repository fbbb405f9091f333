/*
 * Sends an alliance search string under "query", passed on unchanged.
 */
namespace CALTAVIA.Network.Requests {
    public class FindAlliances : AbstractRequest
    {
        public string action
        {
            get
            {
                return "findAlliances";
            }
        }

        public FindAlliances(string query)
        {
            Params["query"] = query;
        }
    }
}
