/*
 * Builds the getHighScore request; the type is sent as its enum name string and the region as
 * passed.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Requests
{
    public class GetHighScore : AbstractRequest
    {
        public GetHighScore(HighScoreType type, string region)
        {
            this.Params["type"] = type.ToString();
            this.Params["region"] = region;
        }

        public string action
        {
            get { return "getHighScore"; }
        }
    }
}
