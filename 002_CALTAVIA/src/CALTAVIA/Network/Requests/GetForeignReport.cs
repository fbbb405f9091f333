/*
 * Builds the getForeignReport request, whose only entry is the token string.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetForeignReport : AbstractRequest
    {
        public GetForeignReport(string token)
        {
            this.Params["token"] = token;
        }

        public string action
        {
            get { return "getForeignReport"; }
        }
    }
}
