namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Data for Login request.
    /// Request sent to the server when:the client logs in with its token
    /// The server answers with the Login and LoginComplete messages.
    /// Action testing from endpoint: login
    /// </summary>
    public class Login : AbstractRequest
    {
        public Login(string token, float version, string locale, long lastPlayerId)
        {
            this.Params["token"] = token;
            this.Params["version"] = version;
            this.Params["locale"] = locale;
            this.Params["lastPlayerId"] = lastPlayerId;
        }

        public string action
        {
            get
            {
                return "login";
            }
        }
    }
}
