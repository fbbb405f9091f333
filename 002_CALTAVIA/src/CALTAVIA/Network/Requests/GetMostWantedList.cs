/*
 * Builds the getMostWantedList request; Params holds coequal only when it is true and is otherwise
 * empty.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetMostWantedList : AbstractRequest
    {
        public GetMostWantedList(bool coequal)
        {
            if (coequal) { this.Params["coequal"] = coequal; }
        }

        public string action
        {
            get { return "getMostWantedList"; }
        }
    }
}
