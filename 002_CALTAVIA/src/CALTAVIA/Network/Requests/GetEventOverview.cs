/*
 * Builds an event-overview request for one event class.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Requests
{
    public class GetEventOverview : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GetEventOverview(GameEventClassType eventClass)
        {
            // The enum is sent by its member name, not its numeric value.
            Params["eventClass"] = eventClass.ToString();
        }

        public string action { get { return "eventOverview"; } }
    }
}
