/*
 * Quest kinds, the quest status steps from NEW to CLAIMED, and a rarity with a single value; each
 * enum defaults to its first member.
 */
namespace CALTAVIA.Network.Objects
{
    public enum QuestType
    {
        PlayerQuests,
        AllianceQuests
    }

    public enum QuestStatusType
    {
        NEW,
        READY,
        RUNNING,
        IN_PROGRESS,
        COMPLETED,
        CLAIMED
    }

    public enum QuestRarityType
    {
        BASIC
    }
}
