/*
 * Describes a poll with options, vote counts and rewards; activity and voting are judged against a
 * time the caller passes in.
 */
namespace CALTAVIA.Network.Objects
{
    public class PollData
    {
        public class PollOption
        {
            public string Label;
            public int Votes;
        }

        public long Id;
        public string Title;
        public string Description;
        public long Start;
        public long End;
        public bool DidVote;
        public PollOption[] Options;
        public RewardData[] Rewards;

        public bool IsActive(long now)
        {
            // -1 in Start or End means inactive; otherwise Start is inclusive and End exclusive.
            return Start != -1 && now >= Start && End != -1 && End > now;
        }

        public bool CanVote(long now)
        {
            return !DidVote && IsActive(now);
        }
    }
}
