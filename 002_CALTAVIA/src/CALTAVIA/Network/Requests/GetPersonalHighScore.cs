/*
 * Builds the getPersonalHighScore request, which carries no Params entries.
 */
namespace CALTAVIA.Network.Requests
{
    public class GetPersonalHighScore : AbstractRequest
    {
        public GetPersonalHighScore()
        {
        }

        public string action
        {
            get { return "getPersonalHighScore"; }
        }
    }
}
