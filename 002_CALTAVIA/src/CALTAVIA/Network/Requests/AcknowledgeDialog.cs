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
    /// Data for AcknowledgeDialog request.
    /// We should not send this if the message is already deleted.<br/>
    /// Action testing from endpoint: acknowledgeDialog
    /// </summary>
    public class AcknowledgeDialog : AbstractRequest
    {
        /// <summary>
        /// Removes the dialog, if marked with <see href="Dialogs.xml">can_delete="true"</see>.
        /// 
        /// This effectively acknowledges the dialog for this player and won't pop up for this user, unless re-triggered (e.g. "push" change)
        /// </summary>
        public AcknowledgeDialog(string key, bool delete)
        {
            this.Params["key"] = key;
            // Sent only when true, so a missing key means just acknowledge.
            if (delete)
            {
                this.Params["delete"] = delete;
            }
        }

        public string action
        {
            get
            {
                return "acknowledgeDialog";
            }
        }
    }
}
