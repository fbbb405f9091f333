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
    /// Data for PostLocation request.
    /// Request sent to the server when:player posts target or location on the chat@player posts current farmVille or area of interest
    ///  1/true :: Usable.
    ///  2/false :: On hold, unavailable
    ///  3/true :: post is on behalf of the player
    ///  4^true :: the same user has posted another location already in the last hours (must wait fot channel.wall.postLocationCooldown)
    /// Action testing from endpoint: postLocation
    /// </summary>
    public class PostLocation: AbstractRequest
    {
        /// <summary>
        /// A field rather than a property, unlike the other requests; the serializer treats the two
        /// the same way only if it handles fields.
        /// </summary>
        public string action = "postLocation";


        /// <summary>
        /// The json is sent as a string, not as a nested object.
        /// </summary>
        public PostLocation(string channelName, string json)
        {
            this.Params["channelName"] = channelName;
            this.Params["data"] = json;
        }
    }
}
