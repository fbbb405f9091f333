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
    /// Data for DiplomacyEdit request.
    /// Request sent to the server when:chief wants to edit diplomatic status.
    ///  1/true :: Usable.
    ///  2/false :: Unusable: invalid status.
    /// Action testing from endpoint: diplomacyEdit
    /// </summary>
    public class DiplomacyEdit : AbstractRequest
    {
        public DiplomacyEdit(long allianceId, int status)
        {
            // The alliance id goes under the generic key id.
            this.Params["id"] = allianceId;
            // The server rejects a status that is not valid.
            this.Params["status"] = status;
        }

        public string action
        {
            get
            {
                return "diplomacyEdit";
            }
        }
    }
}
