/*
 * Builds the speedupTask request; the task id and item key are both always sent.
 */
namespace CALTAVIA.Network.Requests
{
    public class SpeedupTask : AbstractRequest
    {
        public SpeedupTask(long taskId, string itemKey)
        {
            this.Params["taskId"] = taskId;
            this.Params["itemKey"] = itemKey;
        }

        public string action
        {
            get { return "speedupTask"; }
        }
    }
}
