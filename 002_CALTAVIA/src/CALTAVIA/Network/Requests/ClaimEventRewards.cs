/*
 * Builds one request that claims rewards for a list of event ids.
 */
namespace CALTAVIA.Network.Requests
{
    public class ClaimEventRewards : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ClaimEventRewards(long[] eventIds)
        {
            // The ids are sent as one comma-joined string, e.g. {12, 7} becomes "12,7".
            Params["eventIds"] = string.Join(",", System.Array.ConvertAll(eventIds, System.Convert.ToString));
        }

        public string action { get { return "claimEventRewards"; } }
    }
}
