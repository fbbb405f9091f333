namespace CALTAVIA.Network.Objects
{
    public class PlayerQuest
    {
        public long Task;
        public QuestStatusType Status;
        public QuestRarityType Rarity;
        public int Duration;
        public RewardData[] Rewards;
    }
}
