/*
 * Builds the voteOnPoll request; the poll id and option index are both always sent.
 */
namespace CALTAVIA.Network.Requests
{
    public class VoteOnPoll : AbstractRequest
    {
        public VoteOnPoll(long pollId, int optionIndex)
        {
            this.Params["pollId"] = pollId;
            this.Params["optionIndex"] = optionIndex;
        }

        public string action
        {
            get { return "voteOnPoll"; }
        }
    }
}
