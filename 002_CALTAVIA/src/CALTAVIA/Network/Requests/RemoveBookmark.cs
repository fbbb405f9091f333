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
    /// Data for RemoveBookmark request.
    /// Request sent to the server when:player removes bookmark
    ///  1/true :: Usable.
    ///  2/false :: On hold, unavailable
    /// Action testing from endpoint: removeBookmark
    /// </summary>
    public class RemoveBookmark : AbstractRequest
    {
        /// <summary>
        /// Takes the long bookmark id that the server assigned.
        /// </summary>
        public RemoveBookmark(long id)
        {
            this.Params["id"] = id;
        }

        /// <summary>
        /// The action string differs from the endpoint name in the summary, and the server matches
        /// on the action.
        /// </summary>
        public string action
        {
            get
            {
                return "bookmarkRemove";
            }
        }
    }
}
