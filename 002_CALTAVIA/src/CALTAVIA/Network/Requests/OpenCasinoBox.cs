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
    /// Data for OpenCasinoBox request.
    /// Request sent to the server when:player open box in casino
    ///  1/true :: Unusable, low RSS.
    ///  2/true :: Unusable, low diamonds.
    ///  3/true :: Usable.
    ///  4/false :: Unusable, not existing gift.
    /// Action testing from endpoint: openCasinoBox
    /// </summary>
    public class OpenCasinoBox : AbstractRequest
    {
        /// <summary>
        /// The index of the box within the current casino round, as given by the CasinoBox event.
        /// </summary>
        public OpenCasinoBox(int index)
        {
            this.Params["index"] = index;
        }

        /// <summary>
        /// The action name differs from the endpoint in the summary.
        /// </summary>
        public string action
        {
            get
            {
                return "casinoBoxOpen";
            }
        }
    }
}
