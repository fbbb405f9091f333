/*
 * Builds the registerServerNotifications request, always sending the type and device id.
 */
namespace CALTAVIA.Network.Requests
{
    public class RegisterServerNotifications : AbstractRequest
    {
        public RegisterServerNotifications(string type, string deviceId, bool disabled, bool muteOperations)
        {
            this.Params["type"] = type;
            this.Params["deviceId"] = deviceId;
            // Both flags are sent only when true, so (type, id, false, false) sends only type and
            // deviceId.
            if (disabled) { this.Params["disabled"] = disabled; }
            if (muteOperations) { this.Params["muteOperations"] = muteOperations; }
        }

        public string action
        {
            get { return "registerServerNotifications"; }
        }
    }
}
