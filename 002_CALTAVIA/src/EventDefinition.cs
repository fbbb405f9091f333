/*
 * Defines an event as an asset: its class, type, point and ranking reward tiers, max rank and
 * action ids.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

[System.Serializable]
public class EventRewardLevel
{
	public int Value;
	public RewardData[] Rewards;
}

public class EventDefinition : ScriptableObject {

    public GameEventClassType EventClass;
    public string EventType;
    public EventRewardLevel[] PointsRewards;
    public EventRewardLevel[] RankingRewards;
    public int MaxRank;
    public int[] Actions;

    /// <summary>
    /// Returns the largest Value among PointsRewards, e.g. tiers 10, 50 and 30 give 50; it is 0
    /// when there are no tiers or none is positive.
    /// </summary>
    public int MaxTaskValue
    {
        get
        {
            int _value = 0;
            foreach (EventRewardLevel _evReward in this.PointsRewards)
                if (_evReward.Value > _value)
                    _value = _evReward.Value;
            return _value;
        }
    }

    public string Key
    {
        // The key is the asset's name, so renaming the asset changes it.
        get { return this.name; }
    }
}
