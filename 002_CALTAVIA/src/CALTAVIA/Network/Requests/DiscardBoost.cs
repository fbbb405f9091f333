using System;
using System.Linq;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Data for DiscardBoost request.
    /// Request sent to the server when:player wants to cancel a boost<br/>
    /// Action testing from endpoint: DiscardBoost
    /// </summary>
    public class DiscardBoost : AbstractRequest
    {
        /// <summary>
        /// Descarta un boost en progreso
        /// </summary>
        public DiscardBoost(int id)
        {
            // The server expects the key boostId, not id.
            this.Params["boostId"] = id;
        }

        /// <summary>
        /// Lowercase here, unlike the endpoint name in the summary.
        /// </summary>
        public string action
        {
            get
            {
                return "discardBoost";
            }
        }
    }
}
