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
    /// Data for FindClosestPveResource request.
    /// Request sent to the server when:player hits "Take me to the closest empty rss field"@found RSSPveCamps sorted by distance without account check
    ///  1/true :: Usable.
    ///  2/false :: On hold, unavailable
    /// Action testing from endpoint: findClosestPveResource
    /// </summary>
    public class FindClosestPveResource : AbstractRequest
    {

        /// <summary>
        /// Sends no parameters; the server picks the field and replies with a ClosestPveResource
        /// event.
        /// </summary>
        public string action
        {
            get
            {
                return "findClosestPveResource";
            }
        }
    }
}
