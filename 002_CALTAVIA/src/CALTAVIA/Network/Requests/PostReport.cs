/*
 * Builds a request to share a report by id, optionally naming a channel and attaching JSON data.
 */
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
    /// Data for PostReport request.
    /// Action testing from endpoint: shareForeignReport
    /// </summary>
    public class PostReport : AbstractRequest
    {
        public string action = "shareForeignReport";


        public PostReport(string reportId, string channelName, string json)
        {
            this.Params["reportId"] = reportId;
            // A null channel or data leaves its key unset in Params, so the key is never set to
            // null and reportId is the only key always present.
            if ((channelName != null))
            {
                this.Params["channelName"] = channelName;
            }
            if ((json != null))
            {
                this.Params["data"] = json;
            }
        }
    }
}
