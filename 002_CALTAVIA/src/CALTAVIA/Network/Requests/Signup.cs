namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Data for Signup request.
    /// Request sent to the server when:the client creates an account, or looks one up by a provider token
    /// The new token arrives as a Signup message.
    /// Action testing from endpoint: signup
    /// </summary>
    public class Signup : AbstractRequest
    {
        public enum SignupTokenType
        {
            NONE,
            GARNETEC,
            FACEBOOK,
            GOOGLE
        }

        public Signup(string username, string country, SignupTokenType tokenType, string tokenValue, bool noCreate, float version)
        {
            if (username != null)
            {
                this.Params["username"] = username;
            }
            this.Params["country"] = country;
            this.Params["tokenType"] = tokenType.ToString();
            this.Params["token"] = tokenValue;
            this.Params["noCreate"] = noCreate;
            this.Params["version"] = version;
        }

        public string action
        {
            get
            {
                return "signup";
            }
        }
    }
}
