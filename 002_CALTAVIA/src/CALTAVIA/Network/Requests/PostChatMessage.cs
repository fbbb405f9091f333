/*
 * Builds a chat post request whose endpoint depends on the channel: the text goes into Params
 * while the channel name is kept only to choose the action.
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
    /// Data for PostChatMessage request.
    /// Request sent to the server when:chat message<br/>
    /// Action testing from endpoint: postChatMessage
    /// </summary>
    public class PostChatMessage : AbstractRequest
    {
        private string channelName;

        public PostChatMessage(string channelName, string message)
        {
            this.channelName = channelName;
            this.Params["message"] = message;
        }

        public string action
        {
            get
            {
                // Only the exact string "alliance" selects the alliance endpoint; any other value,
                // including null or "Alliance", posts to global chat.
                if ((channelName == "alliance"))
                {
                    return "chatAlliance";
                }
                else
                {
                    return "chatGlobal";
                }
            }
        }
    }
}
