public partial class GameApi
{
    public CALTAVIA.Network.Objects.PollData[] Polls
    {
        get;
        private set;
    }
    public event PollsHandler OnPollsUpdated;

    /// <summary>
    /// Counts polls the player has not voted on whose Start and End are both set (not -1) and where
    /// Start &lt;= now &lt; End. With Start 100 and End 200, a now of 200 is no longer counted.
    /// Returns 0 when Polls is null.
    /// </summary>
    public int VotablePollCount
    {
        get
        {
            long now = GetServerTime();
            int count = 0;

            if (Polls != null)
            {
                foreach (var poll in Polls)
                {
                    if (
                        !poll.DidVote &&
                        poll.Start != -1 &&
                        now >= poll.Start &&
                        poll.End != -1 &&
                        poll.End > now
                    )
                    {
                        ++count;
                    }
                }
            }

            return count;
        }
    }

    #region API
    public CALTAVIA.Network.Requests.GetPolls GetPolls()
    {
        return Client.Send(new CALTAVIA.Network.Requests.GetPolls());
    }
    public CALTAVIA.Network.Requests.VoteOnPoll VoteOnPoll(long pollId, int optionIndex)
    {
        return Client.Send(new CALTAVIA.Network.Requests.VoteOnPoll(pollId, optionIndex));
    }
    #endregion

    #region Internals
    #region Feature Startup
    private void StartFeaturePolls()
    {
        Polls = new CALTAVIA.Network.Objects.PollData[0];

        CALTAVIA.Network.Messages.PollCurrent.OnEvent += delegate(CALTAVIA.Network.Messages.PollCurrent data)
        {
            // An update push replaces entries with the same Id in place; polls whose Id is not
            // already in the array are not added, so the array length stays the same. Any other
            // push replaces the whole array.
            if (data.Data.Update)
            {
                foreach (var poll in data.Data.Polls)
                {
                    for (int i = Polls.Length - 1; i >= 0; --i)
                    {
                        if (Polls[i].Id == poll.Id)
                        {
                            Polls[i] = poll;
                            break;
                        }
                    }
                }
            }
            else
            {
                Polls = data.Data.Polls;
            }

            DisableLogging.Logger.Log(string.Format("Now {0} votable out of {1} total polls", VotablePollCount, Polls.Length));

            if (OnPollsUpdated != null)
            {
                OnPollsUpdated(Polls);
            }
        };

        OnLoginStatus += delegate(bool loggedIn)
        {
            // On each login the list is emptied and listeners are told before the fresh GetPolls
            // request goes out, so they drop polls from the previous session while the request is
            // pending.
            if (loggedIn)
            {
                Polls = new CALTAVIA.Network.Objects.PollData[0];

                if (OnPollsUpdated != null)
                {
                    OnPollsUpdated(Polls);
                }

                GetPolls();
            }
        };
    }
    #endregion
    #endregion
}
