using System.Collections.Generic;

namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Data for ClientEvent request.
    /// Request sent to the server when:the client reports an event of its own, such as the measured ping
    /// Action testing from endpoint: clientEvent
    /// </summary>
    public class ClientEvent : AbstractRequest
    {
        public ClientEvent(string key, params KeyValuePair<string, string>[] values)
        {
            this.Params["key"] = key;
            var data = new Dictionary<string, string>();
            foreach (var value in values)
            {
                data[value.Key] = value.Value;
            }
            this.Params["values"] = data;
        }

        public string action
        {
            get
            {
                return "clientEvent";
            }
        }
    }
}
