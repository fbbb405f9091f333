/*
 * Builds the acceptTerms request, storing the accepted flag in Params under the key given to the
 * constructor.
 */
using Newtonsoft.Json;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Requests
{
    public class AcceptTerms : AbstractRequest
    {
        public AcceptTerms(string key, bool accepted)
        {
            Params[key] = accepted;
        }
        public string action
        {
            get { return "acceptTerms";}
        }
    }
}
