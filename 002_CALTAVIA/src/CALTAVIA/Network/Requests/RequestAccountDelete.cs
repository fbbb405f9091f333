/*
 * Names the requestAccountDelete action and adds no parameters.
 */
using Newtonsoft.Json;

namespace CALTAVIA.Network.Requests
{
    public class RequestAccountDelete : AbstractRequest
    {
        public string action
        {
            get { return "requestAccountDelete";}
        }
    }
}
