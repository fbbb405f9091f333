/*
 * Shows one poll at a time from GameApi's poll list and lets the player pick an option and vote.
 * OnEnable subscribes to poll updates, renders what is already cached and then requests fresh
 * polls; each update runs Refresh. Refresh keeps the poll whose id matches CurrentPollId, or else
 * picks the best one through ComparePolls, and Render then rebuilds the option grid. PollIndex,
 * CurrentPoll, CurrentPollId and SelectedIndex are shared by Refresh, Render, the pager methods
 * and the click handlers. SelectedIndex goes back to -1 whenever the shown poll changes, and
 * CheckStatus reschedules itself while the poll is active.
 */
using CALTAVIA.Network.Objects;
using System;
using UnityEngine;

public class UIPollListView : MonoBehaviour
{
    /// <summary>
    /// Position of CurrentPoll within GameApi.Instance.Polls. The pager text and NextPoll/PrevPoll
    /// use it.
    /// </summary>
    private int PollIndex;
    private PollData CurrentPoll;
    /// <summary>
    /// -1 means no option is picked. Render and OnOptionClicked keep the Vote button disabled in
    /// that state.
    /// </summary>
    private int SelectedIndex = -1;
    /// <summary>
    /// -1L means no poll has been chosen yet, so the first Refresh falls back to ComparePolls
    /// ranking.
    /// </summary>
    private long CurrentPollId = -1L;
    public UILabel PollTitle;
    public UILabel PollDescription;
    public UILabel VotedLabel;
    public UILabel PagerLabel;
    public UILabel StatusLabel;
    public UILabel RewardLabel;
    public UIEventRewardEntry RewardItem;
    public GameObject OptionPrefab;
    public GameObject VoteButton;
    public UIGrid Grid;

    private void Start()
    {
    }

    private void OnEnable()
    {
        GameApi.Instance.OnPollsUpdated += GameApi_Instance_OnPollsUpdated;
        Refresh();
        GameApi.Instance.GetPolls();
    }

    private void OnDisable() => GameApi.Instance.OnPollsUpdated -= GameApi_Instance_OnPollsUpdated;

    private void GameApi_Instance_OnPollsUpdated(PollData[] polls) => Refresh();

    /// <summary>
    /// Ranks each poll as 0 if it can be voted on now, 1 if it is active but not votable, and 2
    /// otherwise; ties go to the earlier End. Example: a votable a (0) against an active-only b (1)
    /// gives 0-1=-1, so a ranks first. Math.Sign turns the long difference into an int result.
    /// </summary>
    private static int ComparePolls(PollData a, PollData b, long now)
    {
        long result = (!a.CanVote(now) ? (!a.IsActive(now) ? 2L : 1L) : 0L) - (!b.CanVote(now) ? (!b.IsActive(now) ? 2L : 1L) : 0L);
        if (result == 0L)
            result = a.End - b.End;
        return Math.Sign(result);
    }

    /// <summary>
    /// Walks Polls once. A match on CurrentPollId wins at once and breaks the loop, so polls after
    /// it are never compared. Otherwise the lowest-ranked poll seen so far is kept together with
    /// its index.
    /// </summary>
    private void Refresh()
    {
        PollData bestPoll = null;
        this.CurrentPoll = null;
        long serverTime = GameApi.Instance.GetServerTime();
        int index = 0;
        foreach (PollData poll in GameApi.Instance.Polls)
        {
            if (poll.Id == this.CurrentPollId)
            {
                this.PollIndex = index;
                bestPoll = poll;
                break;
            }
            if (bestPoll == null || UIPollListView.ComparePolls(poll, bestPoll, serverTime) < 0)
            {
                this.PollIndex = index;
                bestPoll = poll;
            }
            ++index;
        }
        if (bestPoll != null)
        {
            this.CurrentPoll = bestPoll;
            // The selection survives only when the same poll is still shown; a different poll
            // clears it.
            if (this.CurrentPollId != bestPoll.Id)
            {
                this.SelectedIndex = -1;
                this.CurrentPollId = bestPoll.Id;
            }
        }
        else
            this.SelectedIndex = -1;
        this.Render();
    }

    private void Render()
    {
        // Handlers are detached before the grid is cleared, so the old option objects drop their
        // reference to this view.
        foreach (UIPollOption existingOption in this.Grid.GetComponentsInChildren<UIPollOption>())
            existingOption.ClickListener -= new Action<int>(this.OnOptionClicked);
        this.Grid.ClearContent();
        if (this.CurrentPoll == null)
        {
            this.PollTitle.text = string.Empty;
            this.PollDescription.text = GarnetecLocalization.GetFormattedValue("ui.poll.none");
            this.RewardItem.gameObject.SetActive(false);
            this.RewardLabel.gameObject.SetActive(false);
            this.PagerLabel.gameObject.SetActive(false);
            this.StatusLabel.gameObject.SetActive(false);
            this.VoteButton.SetActive(false);
            this.VotedLabel.gameObject.SetActive(false);
        }
        else
        {
            this.StatusLabel.gameObject.SetActive(true);
            if (GameApi.Instance.Polls.Length > 1)
            {
                // The pager is 1-based. For example, PollIndex 0 with 3 polls passes 1 and 3.
                this.PagerLabel.text = GarnetecLocalization.GetFormattedValue("ui.poll.pager", this.PollIndex + 1, GameApi.Instance.Polls.Length);
                this.PagerLabel.gameObject.SetActive(true);
            }
            else
                this.PagerLabel.gameObject.SetActive(false);
            long serverTime = GameApi.Instance.GetServerTime();
            this.PollTitle.text = this.CurrentPoll.Title;
            this.PollDescription.text = this.CurrentPoll.Description;
            // totalVotes is a float so that option.Votes / totalVotes below is float division;
            // votes of 3 and 1 give 0.75 and 0.25.
            float totalVotes = 0.0f;
            int maxVotes = 0;
            int winnerIndex = -1;
            int index = 0;
            foreach (PollData.PollOption option in this.CurrentPoll.Options)
            {
                totalVotes += option.Votes;
                // The first option seeds the winner, and later options replace it only when
                // strictly greater, so a tie keeps the earliest index. With no options,
                // winnerIndex stays -1 and no option is marked.
                if (winnerIndex == -1 || option.Votes > maxVotes)
                {
                    maxVotes = option.Votes;
                    winnerIndex = index;
                }
                ++index;
            }
            index = 0;
            foreach (PollData.PollOption option in this.CurrentPoll.Options)
            {
                UIPollOption pollOption = NGUITools.AddChild(this.Grid.gameObject, this.OptionPrefab).GetComponent<UIPollOption>();
                NGUITools.AdjustDepth(pollOption.gameObject, 0);
                pollOption.Index = index;
                // Votable is assigned before Value because UIPollOption's Value setter skips
                // drawing the fill and percent while the option is votable.
                pollOption.Votable = this.CurrentPoll.CanVote(serverTime);
                pollOption.LabelText = option.Label;
                // A poll with zero votes shows 0 for every option instead of dividing by zero.
                pollOption.Value = totalVotes <= 0.0f ? 0.0f : option.Votes / totalVotes;
                // Restores the checkmark when the same poll is rendered again with its selection
                // kept.
                pollOption.Checked = index == this.SelectedIndex;
                pollOption.ClickListener += new Action<int>(this.OnOptionClicked);
                pollOption.IsWinner = index == winnerIndex;
                ++index;
            }
            this.Grid.Reposition();
            // Having voted hides the button even if voting is still open. Otherwise the button
            // shows only while the poll can be voted on, and it is enabled only when an option is
            // selected.
            if (this.CurrentPoll.DidVote)
            {
                this.VotedLabel.gameObject.SetActive(true);
                this.VoteButton.SetActive(false);
            }
            else if (this.CurrentPoll.CanVote(serverTime))
            {
                this.VotedLabel.gameObject.SetActive(false);
                this.VoteButton.SetActive(true);
                this.VoteButton.GetComponent<UIButton>().isEnabled = this.SelectedIndex >= 0;
            }
            else
            {
                this.VotedLabel.gameObject.SetActive(false);
                this.VoteButton.SetActive(false);
            }
            // Only the first reward is shown, and only while voting is open.
            if (this.CurrentPoll.Rewards.Length > 0 && this.CurrentPoll.CanVote(serverTime))
            {
                this.RewardItem.Initialize(this.CurrentPoll.Rewards[0]);
                this.RewardItem.gameObject.SetActive(true);
                this.RewardLabel.gameObject.SetActive(true);
            }
            else
            {
                this.RewardItem.gameObject.SetActive(false);
                this.RewardLabel.gameObject.SetActive(false);
            }
            this.CheckStatus();
        }
    }

    private void CheckStatus()
    {
        if (this.CurrentPoll == null)
            return;
        // CancelInvoke drops any pending CheckStatus call, so repeated Render calls don't stack
        // several timer loops. It cancels every Invoke on this component.
        this.CancelInvoke();
        long serverTime = GameApi.Instance.GetServerTime();
        if (this.CurrentPoll.IsActive(serverTime))
        {
            this.StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.poll.timer", NumberFormatter.DurationByEndTime(this.CurrentPoll.End));
            // Invoke by name calls this method again in 0.5 s. The loop stops once the poll is no
            // longer active.
            this.Invoke("CheckStatus", 0.5f);
        }
        else
            this.StatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.poll.over");
    }

    /// <summary>
    /// Wraps around: with 3 polls, index 2 goes to 0. Setting CurrentPollId makes the next Refresh
    /// keep this poll instead of picking the best one again.
    /// </summary>
    public void NextPoll()
    {
        this.PollIndex = (this.PollIndex + 1) % GameApi.Instance.Polls.Length;
        this.CurrentPoll = GameApi.Instance.Polls[this.PollIndex];
        this.CurrentPollId = this.CurrentPoll.Id;
        this.SelectedIndex = -1;
        this.Render();
    }

    public void PrevPoll()
    {
        // From index 0 it wraps to the last poll.
        this.PollIndex = this.PollIndex != 0 ? this.PollIndex - 1 : GameApi.Instance.Polls.Length - 1;
        this.CurrentPoll = GameApi.Instance.Polls[this.PollIndex];
        this.CurrentPollId = this.CurrentPoll.Id;
        this.SelectedIndex = -1;
        this.Render();
    }

    public void OnVoteClicked()
    {
        if (this.SelectedIndex < 0 || this.CurrentPoll == null)
            return;
        // The option number sent is its position in CurrentPoll.Options, as assigned in Render.
        // The request is handed to UIViewManager to watch.
        UIViewManager.Instance.WatchRequest(GameApi.Instance.VoteOnPoll(this.CurrentPollId, this.SelectedIndex), null);
    }

    private void OnOptionClicked(int index)
    {
        // Clicks are ignored once the poll can no longer be voted on.
        if (!this.CurrentPoll.CanVote(GameApi.Instance.GetServerTime()))
            return;
        this.SelectedIndex = index;
        int optionIndex = 0;
        // Checkmarks are matched by each child's position in the grid, not by its Index field.
        foreach (UIPollOption pollOption in this.Grid.GetComponentsInChildren<UIPollOption>())
        {
            pollOption.Checked = index == optionIndex;
            ++optionIndex;
        }
        this.VoteButton.GetComponent<UIButton>().isEnabled = this.SelectedIndex >= 0;
    }
}
