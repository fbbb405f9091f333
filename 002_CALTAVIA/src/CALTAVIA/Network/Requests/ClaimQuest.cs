/*
 * Builds the claimQuest request; the quest type is sent as its enum name string, next to the
 * integer index.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Requests
{
    public class ClaimQuest : AbstractRequest
    {
        public ClaimQuest(QuestType type, int index)
        {
            this.Params["type"] = type.ToString();
            this.Params["index"] = index;
        }

        public string action
        {
            get { return "claimQuest"; }
        }
    }
}
