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
    /// Data for AddBookmark request.
    /// Request sent to the server when:player adds bookmark
    ///  1/true :: Usable.
    ///  2/false :: On hold, unavailable
    /// Action testing from endpoint: addBookmark
    /// </summary>
    public class AddBookmark : AbstractRequest
    {
        /// <summary>
        /// The world id is optional: zero or a negative value leaves it out, so the server falls
        /// back to its own default world.
        /// </summary>
        public AddBookmark(string name, int x, int y, int worldId)
        {
            this.Params["name"] = name;
            this.Params["x"] = x;
            this.Params["y"] = y;
            // Only positive ids are sent; zero means no world was chosen.
            if ((worldId > 0))
            {
                this.Params["worldId"] = worldId;
            }
        }

        /// <summary>
        /// Note that the wire action name differs from the endpoint named in the summary.
        /// </summary>
        public string action
        {
            get
            {
                return "bookmarkAdd";
            }
        }
    }
}
