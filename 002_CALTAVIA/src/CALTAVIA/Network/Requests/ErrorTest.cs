namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Data for ErrorTest request.
    /// Request sent to the server when:the connection test asks for an error
    ///  null :: input error
    ///  "error" :: logic error
    ///  "valid" :: no error
    /// Action testing from endpoint: errorTest
    /// </summary>
    public class ErrorTest : AbstractRequest
    {
        public ErrorTest(string value)
        {
            this.Params["value"] = value;
        }

        public string action
        {
            get
            {
                return "errorTest";
            }
        }
    }
}
