/*
 * Action states that CollisionUpdated messages report for an entry, from DISPATCHED to RETURNED.
 */
namespace CALTAVIA.Network.Messages
{
    public enum ActionType
    {
        DISPATCHED,
        RETURNING,
        HARVESTING,
        CAMPING,
        STATIONED,
        OCCUPYING,
        RETURNED
    }
}
