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
    /// Data for DiplomacyDetails request.
    /// Request sent to the server when:member wants to show diplomatic details.
    ///  1/true :: Usable.
    /// Action testing from endpoint: diplomacyDetails
    /// </summary>
    public class DiplomacyDetails : AbstractRequest
    {
        /// <summary>
        /// Needs no parameters; the server answers for the caller's own alliance.
        /// </summary>
        public DiplomacyDetails()
        {
        }

        public string action
        {
            get
            {
                return "diplomacyDetails";
            }
        }
    }
}
