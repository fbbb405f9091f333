/*
 * Resource kinds that key reward and report dictionaries; TYPE_1 is the zero default.
 */
namespace CALTAVIA.Network.Messages
{
    public enum ResourceType
    {
        TYPE_1,
        TYPE_2,
        TYPE_3,
        TYPE_4,
        TYPE_5,
        TYPE_ALL,
        TYPE_XP,
        CREDITS,
        TYPE_EQ,
        COINS,
        LOYALTY
    }
}
