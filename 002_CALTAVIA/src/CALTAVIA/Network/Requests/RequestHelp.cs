/*
 * Requests help for the task whose id goes under "taskId".
 */
namespace CALTAVIA.Network.Requests {
    public class RequestHelp : AbstractRequest
    {
        public string action
        {
            get
            {
                return "requestHelp";
            }
        }

        public RequestHelp(long taskId)
        {
            Params["taskId"] = taskId;
        }
    }
}
