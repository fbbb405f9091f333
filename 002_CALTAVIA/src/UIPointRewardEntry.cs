/*
 * Fills one row of a points-based reward list. It shows the point threshold, adds one reward entry
 * per reward to the table, lays the table out and refits the envelope, then marks the row unlocked
 * or locked with localized text and a color. Rewards are added to whatever children the table
 * already holds.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIPointRewardEntry : MonoBehaviour
{
    public UILabel PointLabel;
    public UITable RewardTable;
    public GameObject RewardPrefab;
    public EnvelopContent Envelope;
    public UILabel UnlockedLabel;
    public Color ColorUnlocked;
    public Color ColorLocked;

    public void Initialize(int points, RewardData[] rewards, bool unlocked)
    {
        this.PointLabel.text = GarnetecLocalization.GetFormattedValue("ui.event_points", points);
        foreach (RewardData reward in rewards)
            RewardTable.AddChildPrefab<UIEventRewardEntry>(RewardPrefab).Initialize(reward);
        RewardTable.Reposition();
        // The envelope runs after Reposition so that it fits the children at their laid-out
        // positions.
        Envelope.Execute();
        if (unlocked)
        {
            UnlockedLabel.text = GarnetecLocalization.GetFormattedValue("ui.events_reward_unlocked");
            UnlockedLabel.color = ColorUnlocked;
        }
        else
        {
            UnlockedLabel.text = GarnetecLocalization.GetFormattedValue("ui.events_reward_locked");
            UnlockedLabel.color = ColorLocked;
        }
    }

    private void OnEnable()
    {
        // Each time the row is enabled, layout is redone in the same order as in Initialize: the
        // table first, then the envelope.
        this.RewardTable.Reposition();
        this.Envelope.Execute();
    }
}
