/*
 * Builds a request with no parameters; the action name eventHistory alone identifies it.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetEventHistory : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GetEventHistory()
        {
        }

        public string action { get { return "eventHistory"; } }
    }
}
